/*
 * Adds an extension that moves a RadProgressBar to a given value by animating Value over a fixed
 * half second, starting from the bar's current value, instead of setting it at once.
 */
using System;
using System.Windows.Media.Animation;
using Telerik.Windows.Controls;

namespace MCManager.Views
{
    public static class RadProgressBarExtensions
    {
        static TimeSpan duration = TimeSpan.FromMilliseconds(500);
        public static void SetPercent(this RadProgressBar progressBar, double percentage)
        {
            var fluidBarAnimation = new DoubleAnimation(percentage, duration);
            progressBar.BeginAnimation(RadProgressBar.ValueProperty, fluidBarAnimation);
        }
    }
}
