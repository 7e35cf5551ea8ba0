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
		/// A null item matches only a null entry; any other item is compared ignoring case under
		/// the invariant culture.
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
					if (_comparer.Equals(this[i], item))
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
