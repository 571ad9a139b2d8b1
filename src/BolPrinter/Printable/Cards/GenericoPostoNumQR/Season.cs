using System.Drawing;
using Ixrodex.BolUtils.Printable;


namespace Ixrodex.BolUtils.BolPrinter.Printable.Cards.GenericoPostoNumQR
{
	// the generic numbered-seat QR season card: Wealth's card, which is titled after it, without its team's notes
	public class Season : Wealth.Season
	{
		public Season(PrintData printData, string backgroundImage) : base(printData, backgroundImage)
		{
		}

		/// <summary>
		/// This override stays empty on purpose. Calling the base method here would bring the notes
		/// back.
		/// </summary>
		protected override void DrawVerboseNotes(Font font)
		{
		}
	}
}
