/*
 * Flashes an object's child meshes brighter after a hit. Awake stores each renderer's materials
 * and a copy lightened 30% toward white. NotifyHit records the time, and Update switches between
 * the two sets, leaving materials listed in Exclude alone.
 */
using UnityEngine;

public class HitDamage : MonoBehaviour
{
    float hitTime;
    MeshRenderer[] renderers;
    Material[][] originalMaterials;
    Material[][] brightMaterials;

    public Material[] Exclude;

    public float TimeSinceHit { get { return Time.time - hitTime; } }

    bool isHitEffect;

    // Use this for initialization
    public void Awake()
    {
        renderers = GetComponentsInChildren<MeshRenderer>();
        originalMaterials = new Material[renderers.Length][];
        brightMaterials = new Material[renderers.Length][];

        for (int i = 0; i < renderers.Length; i++)
        {
            originalMaterials[i] = renderers[i].sharedMaterials;
            brightMaterials[i] = new Material[originalMaterials[i].Length];
            for (int j = 0; j < brightMaterials[i].Length; j++)
            {
                Material mat = new Material(originalMaterials[i][j]);
                mat.color = Color.Lerp(mat.color, Color.white, 0.3f);
                brightMaterials[i][j] = mat;
            }
        }
    }

    [ContextMenu("Notify hit")]
    public void NotifyHit()
    {
        hitTime = Time.time;
        SetHitEffect(true);
    
    }

    // Update is called once per frame
    public void Update()
    {
        // The meshes are bright during 0–0.1, 0.2–0.3 and 0.4–0.5 s after the hit: three flashes,
        // then off.
        int steppedTime = Mathf.FloorToInt(TimeSinceHit / 0.1f);
        SetHitEffect(steppedTime < 6 && steppedTime % 2 == 0);
    }

    void SetHitEffect(bool effect)
    {
        // Skips the work when the state is unchanged, so materials are swapped only on
        // transitions.
        if (isHitEffect == effect)
            return;
        isHitEffect = effect;
        for (int rend = 0; rend < renderers.Length; rend++)
        {
            var renderer = renderers[rend];
            if (renderer == null)
                continue;
            var materials = renderer.sharedMaterials;
            var targetMaterials = effect ? brightMaterials[rend] : originalMaterials[rend];
            for (int mat = 0; mat < materials.Length; mat++)
            {
                // Compares against the material currently on the renderer, so excluded slots keep
                // whatever they hold.
                if (System.Array.IndexOf(Exclude, materials[mat]) >= 0)
                    continue;
                materials[mat] = targetMaterials[mat];
            }
            renderers[rend].sharedMaterials = materials;
        }
    }
}
