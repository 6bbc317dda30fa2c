/*
 * Static globals: the firing cannon object, set in CannonShoot.Start, and a speed.
 */
using UnityEngine;

public static class ChadsCoolGlobles
{

    public static GameObject CannonBoy;

    public static float CannonBallSpeed = 10;
}
