/*
 * Collects list-style settings (marker kind, position and image URL) from hashed style entries,
 * starting from NotSet and Outside. Copy duplicates them through the copy constructor.
 */
using App.Html.Styling;
using HtmlElements;

namespace Layout
{
    internal class ListStyleInfo
    {private ListMarkerStyle listType=ListMarkerStyle.NotSet;

private ListStylePositionKind listPosition=ListStylePositionKind.Outside;

private string imageUrl;internal ListStyleInfo(){}internal ListStyleInfo(ListStyleInfo other){listType=other.ListType;

listPosition=other.ListPosition;imageUrl=other.ImageUrl;}internal void ApplyProperties(HashedStyleEntry<ListStyleBase>[] entries){for(int i=0;

i<entries.Length;i++){switch(entries[i].HashName){case 514326864:imageUrl=entries[i].PropertyValue.CssListStyleImage.ImageUrl;continue;

case 389285250:listPosition=entries[i].PropertyValue.CssListStylePosition.Position;continue;case 430959576:

listType=entries[i].PropertyValue.CssListStyleType.ListType;continue;case 0:break;default:continue;}
// An entry with HashName 0 and a non-inherited value ends the loop, so later entries are ignored;
// unknown hashes are skipped. ImageUrl and ListPosition can only be read.
if(entries[i].PropertyValue!=null){if(!entries[i].PropertyValue.Inherited){i=entries.Length;}}}}internal  string ImageUrl{get{return imageUrl;}}internal ListMarkerStyle ListType{get{return listType;}set{listType= value;}}internal ListStylePositionKind ListPosition{get{return listPosition;}}internal ListStyleInfo Copy(){return new ListStyleInfo(this);}}

}
