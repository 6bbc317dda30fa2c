/*
 * Lure sets the attached ArmourLogic's armour state on for five seconds, then off, and must be run
 * as a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class vulnerableState : MonoBehaviour {

		public bool Enable = true;
		// Use this for initialization
		void Start () {
			
		}
			
		public IEnumerator Lure () {
				GetComponent<ArmourLogic>().setArmourState(true);
				yield return new WaitForSeconds(5);
				GetComponent<ArmourLogic>().setArmourState(false);
			}
}
