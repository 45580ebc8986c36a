/*
 * Holds the four edge lengths of a box, each edge's unit, and flags that say whether top, right,
 * bottom or left still has its default value. ApplyBoxProperties fills edges from hashed style
 * entries and clears their default flags. ApplyHeadingDefaults only writes edges that are still
 * default, so calling it after ApplyBoxProperties keeps explicit style values. MinTop/MaxTop and
 * MinBottom/MaxBottom are ranges that MergeTop and MergeBottom widen from another instance. Copy
 * gives an independent instance through the copy constructor.
 */
using App.Html.Styling;
using Units;

namespace Layout
{
    internal class BoxMetrics
    {private Length2 top=Length2.Zero;

private Length2 right=Length2.Zero;

private Length2 bottom=Length2.Zero;

private Length2 left=Length2.Zero;

private LengthUnit topMetricType;

private LengthUnit rightMetricType;

private LengthUnit bottomMetricType;

private LengthUnit leftMetricType;

/// <summary>
/// The flags start true. They have no setters, so only ApplyBoxProperties clears them, and only for
/// edges that get a non-auto value.
/// </summary>
private bool isDefaultTop=true;

private bool isDefaultBottom=true;

private bool isDefaultLeft=true;

private bool isDefaultRight=true;

/// <summary>
/// originalTop and originalBottom keep the last top and bottom lengths applied from style. The
/// min/max pairs change only through their setters and the Merge methods.
/// </summary>
private Length2 originalTop=Length2.Zero;
private Length2 originalBottom=Length2.Zero;
private Length2 minTop=Length2.Zero;
private Length2 maxTop=Length2.Zero;
private Length2 maxBottom=Length2.Zero;
private Length2 minBottom=Length2.Zero;
/// <summary>
/// The copy constructor takes every field, including the default flags and original values, so a
/// copy answers ApplyHeadingDefaults the same way as its source.
/// </summary>
private bool ignoreTopMargin; internal BoxMetrics(){}internal BoxMetrics(BoxMetrics other){top=other.Top;right=other.Right;bottom=other.Bottom;left=other.Left;topMetricType=other.TopMetricType;rightMetricType=other.RightMetricType;bottomMetricType=other.BottomMetricType;leftMetricType=other.LeftMetricType;isDefaultTop=other.IsDefaultTop;


isDefaultBottom=other.IsDefaultBottom;isDefaultLeft=other.IsDefaultLeft;isDefaultRight=other.IsDefaultRight;originalTop=other.originalTop;originalBottom=other.originalBottom;minTop=other.MinTop;maxTop=other.MaxTop;maxBottom=other.MaxBottom;minBottom=other.MinBottom;

ignoreTopMargin=other.IgnoreTopMargin;}internal Length2 Top{get{return top;}set{top=value;}}internal Length2 Right{get{return right;}set{right=value;}}internal Length2 Bottom{get{return bottom;}set{bottom=value;}}
/// <summary>
/// Reading OriginalTop sets Top to zero, and reading OriginalBottom sets Bottom to zero, before the
/// stored original is returned; read Top or Bottom first if both are needed. ApplyBoxProperties
/// matches each entry by HashName.
/// </summary>
internal Length2 Left{get{return left;}set{left=value;}}internal LengthUnit TopMetricType{get{return topMetricType;}set{topMetricType= value;}}internal LengthUnit RightMetricType{get{return rightMetricType;}set{rightMetricType= value;}}internal LengthUnit BottomMetricType{get{return bottomMetricType;}set{bottomMetricType= value;}}internal LengthUnit LeftMetricType{get{return leftMetricType;}set{leftMetricType= value;}}internal bool IsDefaultTop{get{return isDefaultTop;}}internal bool IsDefaultBottom{get{return isDefaultBottom;}}internal bool IsDefaultLeft{get{return isDefaultLeft;}}internal bool IsDefaultRight{get{return isDefaultRight;}}internal Length2 OriginalTop{get {top=Length2.Zero;return originalTop;}set {originalTop=value;}}internal Length2 OriginalBottom{get {Bottom=Length2.Zero;return originalBottom;}set {originalBottom=value;}}internal Length2 MinTop{get{return minTop;}set{minTop= value;}}internal Length2 MaxTop{get{return maxTop;}set{maxTop= value;}}internal Length2 MinBottom{get{return minBottom;}set{minBottom= value;}}internal Length2 MaxBottom{get{return maxBottom;}set{maxBottom= value;}}internal bool IgnoreTopMargin{get{return ignoreTopMargin;}}internal BoxMetrics Copy(){return new BoxMetrics(this);}internal void ApplyBoxProperties(HashedStyleEntry<LengthWithAuto>[] entries){for(int i=0;i<entries.Length;

i++){switch(entries[i].HashName){case 136794:if(entries[i].PropertyValue.Auto){topMetricType=LengthUnit.Auto;}else if(entries[i].PropertyValue.Percentage){topMetricType=LengthUnit.Percent;

// An auto value sets only the unit to Auto. The length, original value and default flag keep what
// they had, so a later ApplyHeadingDefaults can still overwrite that edge and switch its unit to
// Ems. A percentage is stored as given with unit Percent and is not resolved here.
top=entries[i].PropertyValue.Length;originalTop=top;isDefaultTop=false;}else{topMetricType=entries[i].PropertyValue.MetricType;top=entries[i].PropertyValue.Length;

// Other values take their unit from MetricType. Top also records originalTop, so the applied value
// survives a later read of OriginalTop, which zeroes Top.
originalTop=top;isDefaultTop=false;}continue;case 448574430:if(entries[i].PropertyValue.Auto){rightMetricType=LengthUnit.Auto;}else if(entries[i].PropertyValue.Percentage){rightMetricType=LengthUnit.Percent;

// Right and left keep no original value, unlike top and bottom.
right=entries[i].PropertyValue.Length;isDefaultRight=false;}else{rightMetricType=entries[i].PropertyValue.MetricType;right=entries[i].PropertyValue.Length;isDefaultRight=false;}continue;

case 426354259:if(entries[i].PropertyValue.Auto){bottomMetricType=LengthUnit.Auto;}else if(entries[i].PropertyValue.Percentage){bottomMetricType=LengthUnit.Percent;bottom=entries[i].PropertyValue.Length;

// Bottom follows the same three branches as top, including recording originalBottom.
originalBottom=bottom;isDefaultBottom=false;}else{bottomMetricType=entries[i].PropertyValue.MetricType;bottom=entries[i].PropertyValue.Length;originalBottom=bottom;isDefaultBottom=false;}continue;case 7021096:

if(entries[i].PropertyValue.Auto){leftMetricType=LengthUnit.Auto;}else if(entries[i].PropertyValue.Percentage){leftMetricType=LengthUnit.Percent;left=entries[i].PropertyValue.Length;

isDefaultLeft=false;}else{leftMetricType=entries[i].PropertyValue.MetricType;left=entries[i].PropertyValue.Length;isDefaultLeft=false;}continue;case 0:break;default:continue;}

// Known hashes continue and unknown ones are skipped. An entry with HashName 0 falls out of the
// switch, and if its value is not inherited, i jumps past the end and later entries are ignored:
// with {top 5, hash 0 non-inherited, left 3}, only top is applied. MergeTop and MergeBottom take
// the larger max and the smaller min of the two instances. Reset zeroes the lengths but keeps
// units and flags. ApplyHeadingDefaults then gives every still-default top and bottom the Ems
// unit, even for a null or unlisted tag id.
if(entries[i].PropertyValue!=null){if(!entries[i].PropertyValue.Inherited){i=entries.Length;}}}if(Length2.Equal(top,Length2.Zero)&&!isDefaultTop){isDefaultTop=false;}if(

Length2.Equal(bottom,Length2.Zero)&&!isDefaultBottom){isDefaultBottom=false;}}internal void MergeTop(BoxMetrics other) {if (Length2.LessThan(MaxTop, other.MaxTop)){MaxTop = other.MaxTop;}if(Length2.GreaterThan(MinTop,other.MinTop)) {MinTop = other.MinTop;}}internal void MergeBottom(BoxMetrics other) {if (Length2.LessThan(MaxBottom, other.MaxBottom)){MaxBottom = other.MaxBottom;}if(Length2.GreaterThan(MinBottom,other.MinBottom)) {MinBottom = other.MinBottom;}}internal void Reset() {Top=Length2.Zero;Bottom=Length2.Zero;Left=Length2.Zero;Right=Length2.Zero;}internal void ApplyHeadingDefaults(System.Nullable< int >tagId) {if(tagId.HasValue) {switch (tagId.GetValueOrDefault()) {case 879:if(isDefaultTop) {top=Length2.Convert(0.67);}if(isDefaultBottom) {bottom = Length2.Convert(0.67);}break;case 3119:if(isDefaultTop) {top=Length2.Convert(0.83);}if(isDefaultBottom) {bottom = Length2.Convert(0.83);}break;case 687:if(isDefaultTop) {top=Length2.Convert(1f);}if(isDefaultBottom) {bottom = Length2.Convert(1f);}break;case 3375:if(isDefaultTop) {top=Length2.Convert(1.33);}if(isDefaultBottom) {bottom = Length2.Convert(1.33);}break;case 431:if(isDefaultTop) {top=Length2.Convert(1.67);}if(isDefaultBottom) {bottom = Length2.Convert(1.67);}break;case 3567:if(isDefaultTop) {top=Length2.Convert(2.33);}if(isDefaultBottom) {bottom = Length2.Convert(2.33);}break;case 33:case 2585:case 2595:case 34721:if(isDefaultTop) {top=Length2.Convert(1f);}if(isDefaultBottom) {bottom=Length2.Convert(1f);}break;case 46574465:if(isDefaultTop) {top=Length2.Convert(1f);}if(isDefaultBottom) {bottom=Length2.Convert(1f);}if(isDefaultLeft) {left = Length2.Convert(30f);leftMetricType= LengthUnit.Points;}if(isDefaultRight) {right = Length2.Convert(30f);rightMetricType= LengthUnit.Points;}break;}}if(isDefaultTop){topMetricType=LengthUnit.Ems;}if(isDefaultBottom){ bottomMetricType= LengthUnit.Ems;}}}

}
