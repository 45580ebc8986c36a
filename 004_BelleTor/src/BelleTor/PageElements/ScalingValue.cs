/*
 * Holds either a numeric scale factor or a named size dimension, chosen by constructor; the other
 * member keeps its default value.
 */
namespace BelleTor.PageElements;

internal class ScalingValue
{
    private float scalingNumber;

    private SizeDimension scalingName;

    public ScalingValue(float scalingNumber)
    {
        this.scalingNumber = scalingNumber;
    }

    public ScalingValue(SizeDimension scalingName)
    {
        this.scalingName = scalingName;
    }

    public float ScalingNumber => this.scalingNumber;

    public SizeDimension ScalingName => this.scalingName;
}
