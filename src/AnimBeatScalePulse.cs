/*
 * Scales this object up briefly whenever AudioBridge.CurrentBeatPercent changes between frames. It
 * scales back to the stored base scale once the value has stayed the same for 0.1 s.
 */
using UnityEngine;

public class AnimBeatScalePulse : MonoBehaviour
{
    [SerializeField] internal Vector3 ScaleMultiplier;
    [SerializeField] internal float MinBeatThreashold = 1;
    [SerializeField] internal bool enable = true;

    private Vector3 baseScale;
    private float previousBeatPercent = 0.0f;
    private float timer = 0.1f;

    // Use this for initialization
    void Start()
    {
        baseScale = transform.localScale;
    }

    // Update is called once per frame
    void Update()
    {
        if (AudioBridge.CurrentBeatPercent == previousBeatPercent)
        {
            if (timer > 0)
            {
                // The timer only counts down while it is still positive, so the reset to baseScale
                // happens once per pulse rather than every frame.
                timer -= Time.deltaTime;

                if (timer <= 0)
                {
                    transform.localScale = baseScale;
                }
            }
        }
        else
        {
            timer = 0.1f; // temps en secondes pendant lequel l'effet beat va etre visible

            // The arguments are reversed, so a lower beat percent gives a larger pulse: with
            // MinBeatThreashold 1, a value of 0.25 gives t 0.75, and any value at or above 1 gives
            // 0.
            float t = Mathf.InverseLerp(MinBeatThreashold, 0f, AudioBridge.CurrentBeatPercent);

            // Axes with a zero multiplier re-read the current scale, so changes made elsewhere on
            // those axes are kept instead of being overwritten.
            if (ScaleMultiplier.x == 0)
            {
                baseScale.x = transform.localScale.x;
            }
            if (ScaleMultiplier.y == 0)
            {
                baseScale.y = transform.localScale.y;
            }
            if (ScaleMultiplier.z == 0)
            {
                baseScale.z = transform.localScale.z;
            }


            // When enable is false the added term is zeroed, so the object stays at baseScale.
            transform.localScale = baseScale + (new Vector3(baseScale.x * ScaleMultiplier.x, baseScale.y * ScaleMultiplier.y, baseScale.z * ScaleMultiplier.z) * t * (enable ? 1 : 0));
        }

        previousBeatPercent = AudioBridge.CurrentBeatPercent;
    }
}
