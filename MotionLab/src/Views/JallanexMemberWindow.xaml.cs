/*
 * Shows an image loaded from a relative path in a window that closes itself 3000 ms later.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Timers;
using Microsoft.Win32;
using Telerik.Windows.Controls;

namespace MotionLab.Views
{
    /// <summary>
    /// Interaction logic for JallanexMemberWindow.xaml
    /// </summary>
    public partial class JallanexMemberWindow : RadWindow
    {
        private Timer timer;

        public JallanexMemberWindow(string sImagePath)
        {
            InitializeComponent();
            JallanexMemberImage.Source = new BitmapImage(new Uri(sImagePath, UriKind.Relative));
            StartTimer();
        }

        private void StartTimer()
        {
            timer = new Timer();
            // 3000 ms, so three seconds.
            timer.Interval = 3000;
            timer.Elapsed += timer_Elapsed;
            timer.Start();
        }

        void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stopping first makes the timer fire only once.
            timer.Stop();
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so Close has to be
            // marshalled onto the UI dispatcher.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                this.Close();
            });

        }
    }
}
