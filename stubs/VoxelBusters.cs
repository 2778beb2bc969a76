// Stand-in for VoxelBusters' native plug-ins: in place of the device's share dialog, the share sheet's
// text and address are printed.
using System;

namespace VoxelBusters.NativePlugins
{
	public class ShareSheet
	{
		public string Text;
		public string URL;
	}

	public class NPBinding
	{
		public static NPBinding UI = new NPBinding();
		public static NPBinding Sharing = UI;

		public void SetPopoverPointAtLastTouchPosition() { }

		public void ShowView(ShareSheet sheet, Action<string> onCompletion)
		{
			Console.WriteLine("Share sheet: " + sheet.Text + " " + sheet.URL);
		}
	}
}
