/*
 * Attributes that look up description and category text through C1Localizer by key and fall back
 * to the text given in the constructor when the lookup returns null.
 */
using System;

namespace C1.Util.Localization
{
	[AttributeUsage(AttributeTargets.All)]
	class C1DescriptionAttribute : System.ComponentModel.DescriptionAttribute
	{
		string _key;

		public C1DescriptionAttribute(string key)
		{
			_key = key;
			DescriptionValue = key;
		}

		public C1DescriptionAttribute(string key, string description)
		{
			_key = key;
			DescriptionValue = description;
		}

		public override string Description
		{
			get
			{
				// Localize the string on demand
				if(_key != null)
				{ 
					string descr = C1Localizer.GetStringDescription(_key);
					if(descr != null)
					{
						DescriptionValue = descr;
					}
					// Clearing the key means the lookup runs only on the first read of
					// Description; later reads return the cached DescriptionValue.
					_key = null;
				}
				return base.Description;
			}
		}
	}

	[AttributeUsage(AttributeTargets.All)]
	class C1CategoryAttribute : System.ComponentModel.CategoryAttribute
	{
		public C1CategoryAttribute(string name) : base(name)
		{
		}

		protected override string GetLocalizedString(string value)
		{
			string cat = C1Localizer.GetStringCategory(value);
			if(cat == null)
				return value;
			return cat;
		}
	}
}
