/*
 * Wraps several material replacers as one: sorted by ascending order, the chain reports the lowest
 * order and returns the first non-null replacement, or null when every replacer returns null.
 */
using System.Collections.Generic;
using System.Linq;

namespace SoftMasking
{
	public class MaterialReplacerChain : IMaterialReplacer
	{
		public MaterialReplacerChain(IEnumerable<IMaterialReplacer> replacers, IMaterialReplacer yetAnother)
		{
			this._replacers = replacers.ToList();
			this._replacers.Add(yetAnother);
			this.Initialize();
		}
		public int order { get; private set; }
		public UnityEngine.Material Replace(UnityEngine.Material material)
		{
			for (int i=0; i<_replacers.Count; ++i)
			{
				var m = _replacers[i].Replace(material);
				if (m != null)
					return m;
			}
			return null;
		}
		void Initialize()
		{
			_replacers.Sort( (a,b) => a.order.CompareTo(b.order) );
			// Index 0 always exists, because the constructor adds yetAnother before sorting.
			this.order = _replacers[0].order;
		}
		readonly List<IMaterialReplacer> _replacers;
	}
}
