/*
 * A DataTemplateSelector with no override, so SelectTemplate keeps its base behaviour of returning
 * null.
 */
using System.Windows;
using System.Windows.Controls;
using RenneNex.MELLETRA.Model.MELLETRAUserSetting;


namespace RenneNex.MELLETRA.UI.Win.Views
{
	public class IDictionaryTemplateSelector : DataTemplateSelector
	{
		public IDictionaryTemplateSelector()
		{
		}
	}
}
