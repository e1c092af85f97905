/*
 * Value converters map a bound boolean to a WPF Visibility: one shows the element when true, and
 * the other does the reverse. Both collapse the element rather than hide it, so it gives up its
 * layout space.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace InstallerUI.Converters
{
	internal class BoolToCollapsed : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			bool boolValue = (bool)value;

			if (boolValue)
			{
				return Visibility.Visible;
			}

			return Visibility.Collapsed;
		}

		/// <summary>
		/// Only Visible maps back to true; Hidden and Collapsed both give false.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			Visibility visibilityValue = (Visibility)value;

			if (visibilityValue == Visibility.Visible)
			{
				return true;
			}

			return false;
		}
	}

	internal class BoolToCollapsedInv : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			bool boolValue = (bool)value;

			if (boolValue)
			{
				return Visibility.Collapsed;
			}

			return Visibility.Visible;
		}

		/// <summary>
		/// Any value other than Visible maps back to true.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			Visibility visibilityValue = (Visibility)value;

			if (visibilityValue == Visibility.Visible)
			{
				return false;
			}

			return true;
		}
	}
}
