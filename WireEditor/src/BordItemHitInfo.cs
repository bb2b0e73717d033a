/*
 * Wraps one public flag that records whether a hit occurred, set through the constructor.
 */
using Livet;
using System.Windows;

namespace WireEditor
{
	public class BordItemHitInfo
	{
		public bool Hit = false;
		public BordItemHitInfo(bool hit)
		{
			this.Hit = hit;
		}
	}
}
