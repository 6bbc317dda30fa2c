/*
 * Tints a UI graphic with a stack of timed colour fades. AddInstance queues a fade and activates
 * the object. LateUpdate blends every fade over initialColor in order, drops expired ones, and
 * deactivates the object once the stack is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ColourStack : MonoBehaviour
{
    [System.Serializable]
    public struct Instance
    {
        public Color Tint;
        public float FadeInDur;
        public float StayDur;
        public float FadeOutDur;
        public float StartTime;

        /// <summary>
        /// The total life of a fade, for example 0.5 + 1 + 0.5 = 2 seconds.
        /// </summary>
        public float Duration { get { return FadeInDur + StayDur + FadeOutDur; } }
        public float EndTime { get { return StartTime + Duration; } }
    }

    private Color initialColor;
    private Graphic image;
    private List<Instance> instances = new List<Instance>();

    public void Awake()
    {
        image = GetComponent<Graphic>();
    }

    public void LateUpdate()
    {
        Color color = initialColor;
        for (int i = 0; i < instances.Count; i++)
        {
            Instance instance = instances[i];
            float elapsed = Time.time - instance.StartTime;
            if (elapsed > instance.Duration)
                instances.RemoveAt(i--);

            float strength = 0f;
            if (elapsed < instance.FadeInDur)
                strength = elapsed / instance.FadeInDur;
            else if (elapsed < instance.FadeInDur + instance.StayDur)
                strength = 1f;
            else
                strength = 1f - (elapsed - (instance.FadeInDur + instance.StayDur)) / instance.FadeOutDur;

            // A delayed fade has a negative elapsed time, which clamps to no effect until the fade
            // starts.
            strength = Mathf.Clamp01(strength);
            Color tint = instance.Tint;
            tint.a = 1f;
            // The tint's alpha scales how strongly it takes over, while the blended colour itself
            // is treated as opaque.
            color = Color.Lerp(color, tint, strength * instance.Tint.a);
        }

        color.r /= color.a;
        color.g /= color.a;
        color.b /= color.a;
        image.color = color;
        image.enabled = color.a > 0;

        if (instances.Count == 0)
            gameObject.SetActive(false);
    }

    public Instance AddInstance(Color tint, float duration = 0, float delay = 0, float inFade = 0.5f, float outFade = 0.5f)
    {
        Instance instance = new Instance
        {
            Tint = tint,
            FadeInDur = inFade,
            StayDur = duration,
            FadeOutDur = outFade,
            StartTime = Time.time + delay
        };
        instances.Add(instance);
        gameObject.SetActive(true);
        return instance;
    }
}
