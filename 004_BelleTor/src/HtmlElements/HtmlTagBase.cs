/*
 * Holds what every parsed tag shares: ID, class list, inline style, selector hash codes and a list
 * of attributes that have no field of their own. Subclasses supply Name and HashName and call
 * ReadAttribute from their constructors for attributes they do not handle themselves.
 * ReadAttribute stores each such attribute as name=value, or as the bare name when the value is
 * null or empty.
 */
using System.Collections.Generic;

using App.Html.Styling;

namespace HtmlElements
{
	/// <summary>
	/// Represents the base class for HTML tags.
	/// </summary>
	abstract class HtmlTagBase
	{
		private string[] _Class=null;
		private StyleEntry2 _InlineStyle=null;
		private string _ID=null;
		private List<int> _SelectorHashcodes=null;
		private List<string> _Attributes=null;
	
		#region HTMLTAG

		internal abstract int HashName{get;}

		internal abstract string Name{get;}

		internal HtmlTagBase()
		{

		}

		internal string ID
		{
			set{this._ID=value;}
			get{return(this._ID);}
		}

		internal string[] ClassRule
		{
			set{this._Class=value;}
			get{return(this._Class);}
		}

		internal StyleEntry2 InlineStyle
		{
			set{this._InlineStyle=value;}
			get{return(this._InlineStyle);}
		}

		internal List<int> SelectorHashcodes
		{
			set{this._SelectorHashcodes=value;}
			get{return(this._SelectorHashcodes);}
		}

		internal List<string> Attributes
		{
			get{return this._Attributes;}
		}

		#endregion

		internal void ReadAttribute(HtmlTokenizer xmlParser)
		{
			string attribName=xmlParser.GetTokenText();

			// The list is created on the first call even when the name then turns out empty, so
			// Attributes is non-null after any ReadAttribute call.
			if(this._Attributes==null)
				_Attributes=new List<string>();

			if(attribName!=null && attribName!=string.Empty)
			{
				string attribValue=xmlParser.ReadAttributeValue();
				if(attribValue!= null && attribValue!=string.Empty)
				{
					_Attributes.Add(attribName + "=" + attribValue);
				}
				else
				{
					_Attributes.Add(attribName);
				}
			}
			else
			{
				// An attribute with a null or empty name is not stored, but its value is still
				// skipped so that reading goes on at the next attribute.
				xmlParser.SkipAttributeValue();
			}
		}
	}//End of Class HtmlTagBase
}
