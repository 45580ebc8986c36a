using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace DataBinding
{
	/// <summary>
	/// Reads named values off objects of one type: a public property or field (exact name first,
	/// then any letter case), the entry of a dictionary, or the column of a data row. Members
	/// are looked up once per name and kept.
	/// </summary>
	internal class TypeAccessor
	{
		private Type type;
		private Dictionary<string, MemberInfo> members = new Dictionary<string, MemberInfo>(StringComparer.OrdinalIgnoreCase);

		internal TypeAccessor(Type type)
		{
			this.type = type;
		}

		internal Type Type
		{
			get { return this.type; }
		}

		private MemberInfo FindMember(string name)
		{
			MemberInfo member;
			if (this.members.TryGetValue(name, out member))
			{
				return member;
			}
			member = this.type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
			if (member == null)
			{
				member = this.type.GetField(name, BindingFlags.Public | BindingFlags.Instance);
			}
			if (member == null)
			{
				member = this.type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
			}
			if (member == null)
			{
				member = this.type.GetField(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
			}
			if (member is PropertyInfo && ((PropertyInfo)member).GetIndexParameters().Length != 0)
			{
				member = null;
			}
			this.members[name] = member;
			return member;
		}

		/// <summary>
		/// True when the object has a value of that name.
		/// </summary>
		internal bool HasValue(string name, object data)
		{
			IDictionary dictionary = data as IDictionary;
			if (dictionary != null)
			{
				return dictionary.Contains(name);
			}
			DataRow row = data as DataRow;
			if (row != null)
			{
				return row.Table.Columns.Contains(name);
			}
			IDataRecord record = data as IDataRecord;
			if (record != null)
			{
				for (int i = 0; i < record.FieldCount; i++)
				{
					if (string.Compare(record.GetName(i), name, true) == 0)
					{
						return true;
					}
				}
				return false;
			}
			return this.FindMember(name) != null;
		}

		/// <summary>
		/// The object's value of that name; null when it has none.
		/// </summary>
		internal object GetValue(string name, object data)
		{
			IDictionary dictionary = data as IDictionary;
			if (dictionary != null)
			{
				return dictionary[name];
			}
			DataRow row = data as DataRow;
			if (row != null)
			{
				return row.Table.Columns.Contains(name) ? row[name] : null;
			}
			IDataRecord record = data as IDataRecord;
			if (record != null)
			{
				for (int i = 0; i < record.FieldCount; i++)
				{
					if (string.Compare(record.GetName(i), name, true) == 0)
					{
						return record.GetValue(i);
					}
				}
				return null;
			}
			MemberInfo member = this.FindMember(name);
			PropertyInfo property = member as PropertyInfo;
			if (property != null)
			{
				return property.GetValue(data, null);
			}
			FieldInfo field = member as FieldInfo;
			if (field != null)
			{
				return field.GetValue(data);
			}
			return null;
		}
	}
}
