/*
 * Subclasses the MAUI Picker without adding any members; its constructor only calls the base one.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace ALNERIO.Achievo.Renderer
{
	public class BorderlessPicker : Microsoft.Maui.Controls.Picker
	{
		public BorderlessPicker() : base()
		{
		}
	}
}
