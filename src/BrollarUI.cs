/*
 * Writes the data value of each ScoreEvent payload into brollarText. It subscribes in OnEnable and
 * unsubscribes in OnDisable, so a disabled object gets no updates.
 */
using UnityEngine;
using TMPro;

[DisallowMultipleComponent]
public class BrollarUI : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField]
    [Tooltip("The Brolar Text")]
    private TMP_Text brollarText;

    [Header("Event Settings")]
    [SerializeField]
    [Tooltip("The Score Event")]
    private HyperGardenGameEvent ScoreEvent;

    private void OnEnable()
    {
        ScoreEvent.Event += UpdateBrollar;
    }

    private void OnDisable()
    {
        ScoreEvent.Event -= UpdateBrollar;
    }

    private void UpdateBrollar(HyperPayload payload)
    {
        float value = payload.data;
        brollarText.text = string.Format("Brollar$ : {0} $", value);
    }
}
