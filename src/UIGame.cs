/*
 * Shows the player's health and ammo, easing each shown number toward the shared value and
 * bouncing the label whenever its rounded text changes. Awake saves the labels' base offsets so
 * each frame's bounce is added to them rather than piling up. Update also handles keys: holding F
 * changes the time scale and P toggles pause.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGame : MonoBehaviour {

        public Text HPText;
        float hpDisplay;
        /// <summary>
        /// Starting far in the past makes the first bounce's decay factor about zero.
        /// </summary>
        float hpChangeTime = -100;
        public float TimeSinceHPChange { get { return Time.time - hpChangeTime; } }

        public Text AmmoText;
        float ammoDisplay;
        float ammoChangeTime = -100;
        public float TimeSinceAmmoChange { get { return Time.time - ammoChangeTime; } }


        Vector2 hpTextoffsetMin;
        Vector2 hpTextoffsetMax;

        Vector2 ammoTextoffsetMin;
        Vector2 ammoTextoffsetMax;


        public void Awake() {
                hpTextoffsetMin = HPText.rectTransform.offsetMin;
                hpTextoffsetMax = HPText.rectTransform.offsetMax;

                ammoTextoffsetMin = AmmoText.rectTransform.offsetMin;
                ammoTextoffsetMax = AmmoText.rectTransform.offsetMax;

        }

        public void Update() {			
                // hpDisplay starts at 0, so health counts up over the first frames. At 60 fps,
                // each frame closes about a sixth of the gap.
                hpDisplay = Mathf.Lerp(hpDisplay, PlayerGloableConstraints.Health, Time.deltaTime * 10);
                var text = hpDisplay.ToString("0") +"%";
                if (text != HPText.text) {
                        HPText.text = text;
                        hpChangeTime = Time.time;
                }
                // Up to 15 units of vertical wobble at 50 rad/s, multiplied by 0.001^t, which
                // leaves about 0.03 of full height after half a second.
                Vector2 hpBounce = new Vector2(0, 15 * Mathf.Sin(TimeSinceHPChange * 50) * Mathf.Pow(0.001f, TimeSinceHPChange));
                HPText.rectTransform.offsetMin = hpTextoffsetMin + hpBounce;
                HPText.rectTransform.offsetMax = hpTextoffsetMax + hpBounce;



                ammoDisplay = Mathf.Lerp(ammoDisplay, PlayerGloableConstraints.Ammo, Time.deltaTime * 10);
                var ammoText = ammoDisplay.ToString("0");
                if (ammoText != AmmoText.text) {
                        AmmoText.text = ammoText;
                        ammoChangeTime = Time.time;
                }
                Vector2 ammoBounce = new Vector2(0, 15 * Mathf.Sin(TimeSinceAmmoChange * 50) * Mathf.Pow(0.001f, TimeSinceAmmoChange));
                AmmoText.rectTransform.offsetMin = ammoTextoffsetMin + ammoBounce;
                AmmoText.rectTransform.offsetMax = ammoTextoffsetMax + ammoBounce;

                if (Time.timeScale > 0) {
                        if (Input.GetKey(KeyCode.F)) {



                                // On the frame F is pressed, Shift picks slow (0.01) and its
                                // absence picks fast (10). While F is held, the current side is
                                // kept and Shift chooses 0.01 or 100 instead of 0.1 or 10. This is
                                // inside the timeScale check, so F does nothing while paused.
                                var slow = Input.GetKeyDown(KeyCode.F) ? Input.GetKey(KeyCode.LeftShift) : Time.timeScale < 1;
                                Time.timeScale = slow ? (Input.GetKey(KeyCode.LeftShift) ? 0.01f : 0.1f) : (Input.GetKey(KeyCode.LeftShift) ? 100f : 10f);
                        }
                        if (Input.GetKeyUp(KeyCode.F)) {
                                Time.timeScale = 1;
                        }
                }

                if (Input.GetKeyDown(KeyCode.P)) {
                        Time.timeScale = Time.timeScale > 0 ? 0 : 1;
                }
}

}
