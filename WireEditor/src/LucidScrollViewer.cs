/*
 * A ScrollViewer whose two hit-test overrides only call the base, so hit testing behaves exactly
 * as in ScrollViewer.
 */
using System.Windows.Controls;
using System.Windows.Media;

namespace WireEditor {
	internal class LucidScrollViewer : ScrollViewer {
		protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters) {
			return base.HitTestCore(hitTestParameters);
		}

		protected override GeometryHitTestResult HitTestCore(GeometryHitTestParameters hitTestParameters) {
			return base.HitTestCore(hitTestParameters);
		}
	}
}
