using System;
using System.Collections.Generic;

namespace C1.Win.Util
{
	/// <summary>
	/// StringList
	/// </summary>
	internal class StringList : List<string>
	{
		/// <summary>
		/// A null item matches only a null entry; any other item is compared under the invariant
		/// culture, ignoring case when ignoreCase is true.
		/// </summary>
		public bool Contains(string item, bool ignoreCase)
		{
			if (item == null)
			{
				for (int i = 0; i < this.Count; i++)
				{
					if (this[i] == null)
					{
						return true;
					}
				}
				return false;
			}
			else
			{
				for (int i = 0; i < this.Count; i++)
				{
					if ((ignoreCase ? _comparer : StringComparer.InvariantCulture).Equals(this[i], item))
					{
						return true;
					}
				}

				return false;
			}
		}
		private StringComparer _comparer = StringComparer.InvariantCultureIgnoreCase;
	} 
}
