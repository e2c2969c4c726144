/*
 * Builds one status cell: a centered black label bound to attributes.productStatus, whose style is
 * found by key in the resources of the surrounding elements and then the application. parentValues
 * must be filled before LoadDataTemplate runs.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Mopups.Pages;

namespace ALNERIO.Achievo.Views;

public partial class ProductAttributePopup : PopupPage
{
	private sealed partial class ProductStatusTemplate
	{
		/// <summary>The template, the column and the layouts around it, innermost first, ending with the page.</summary>
		internal object[] parentValues;

		/// <summary>
		/// Returns a new label on each call.
		/// </summary>
		internal object LoadDataTemplate()
		{
			var label = new Label();
			label.SetBinding(Label.TextProperty, "attributes.productStatus");
			label.Style = FindStyle("labelDarkGraySemiBold");
			label.FontSize = 12d;
			label.FontAutoScalingEnabled = true;
			label.HorizontalOptions = LayoutOptions.Center;
			label.VerticalOptions = LayoutOptions.Center;
			label.TextColor = Colors.Black;
			return label;
		}

		private Style FindStyle(string key)
		{
			// The innermost element that holds the key wins, shadowing outer ones.
			foreach (var value in parentValues)
			{
				// A non-Style value under the key yields null and ends the search.
				if (value is VisualElement element && element.Resources.TryGetValue(key, out var found))
					return found as Style;
			}

			if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue))
				return appValue as Style;

			// Null leaves the label unstyled.
			return null;
		}
	}
}
