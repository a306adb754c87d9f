/*
 * Moves the attached Slider up or down by a fixed fraction of its maxValue, clamped to the
 * slider's range.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Slider))]
public class SliderController : MonoBehaviour
{
    private Slider _slider;
    [SerializeField] private float controlPercent = 0.1f;

    void Awake()
    {
        _slider = GetComponent<Slider>();
    }

    private float CountChangeValue()
    {
        // The step uses maxValue alone: maxValue 20 with controlPercent 0.1 gives 2, whatever
        // minValue is.
        return _slider.maxValue * controlPercent;
    }

    public void IncreaseByPercent()
    {
        _slider.value = Mathf.Clamp(_slider.value + CountChangeValue(), _slider.minValue, _slider.maxValue);
    }

    public void DecreaseByPercent()
    {
        _slider.value = Mathf.Clamp(_slider.value - CountChangeValue(), _slider.minValue, _slider.maxValue);
    }
}
