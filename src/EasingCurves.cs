/// <summary>
/// Maps value from 0 to 1 onto start..end; easeOutQuart uses 1-(1-value)^4, so value 0.5 already
/// reaches 93.75%.
/// </summary>
public static class EasingCurves
{
    public static float linear(float start, float end, float value)
    {
        return start + (end - start) * value;
    }

    public static float easeOutQuart(float start, float end, float value)
    {
        value--;
        end -= start;
        return -end * (value * value * value * value - 1) + start;
    }
}
