/*
 * Stores a line-height setting: an optional length, its kind (normal, percentage, number or
 * length) and, for lengths, the unit. Copy duplicates all of it through the copy constructor.
 */
using App.Html.Styling;
using Units;

namespace Layout
{
    internal class LineHeightInfo
    {internal LineHeightInfo(){}internal LineHeightInfo(LineHeightInfo other){LineHeight=other.LineHeight;

// A Normal height changes nothing, so the kind stays at its Normal default. Only the Length kind
// records a unit in lineHeightLengthType.
ActualLineHeight=other.ActualLineHeight;LineHeightMetricType=other.LineHeightMetricType;lineHeightLengthType=other.LineHeightLengthType;}internal void ApplyHeight(HeightProperty height){if(!height.HeightValue.Normal){LineHeight=height.HeightValue.Value;

if(height.HeightValue.Percentage){LineHeightMetricType=ResultCode.Percentage;

}else if(height.HeightValue.Number){LineHeightMetricType=ResultCode.Number;}else{LineHeightMetricType=ResultCode.Length;

lineHeightLengthType=height.HeightValue.Length;}}}
private System.Nullable<Length2>lineHeight;

private System.Nullable<Length2>actualLineHeight;

private ResultCode lineHeightMetricType=ResultCode.Normal;

/// <summary>
/// ActualLineHeight is never set by ApplyHeight; here it is only carried through copies.
/// </summary>
private LengthUnit lineHeightLengthType;internal System.Nullable<Length2>LineHeight{get{return lineHeight;}set{lineHeight=value;}}internal System.Nullable<Length2>ActualLineHeight{get{return actualLineHeight;}set{actualLineHeight=value;}}internal ResultCode LineHeightMetricType{get{return lineHeightMetricType;}set{lineHeightMetricType=value;}}internal LengthUnit LineHeightLengthType{get{return lineHeightLengthType;}}internal LineHeightInfo Copy(){return new LineHeightInfo(this);}}

}
