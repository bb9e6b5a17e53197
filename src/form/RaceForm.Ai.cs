using kairo.unity.ui;

namespace form
{
	public partial class RaceForm : MyFormBase
	{
		private sealed partial class ai {
			#region Delegates
			
			private static long wr(int[] x, int[] y)
			{
				return y[1] - x[1]; 
			}
			#endregion
		} 

	}
}
