/*
 * Keeps an open context menu alive only while the mouse stays on or near it. Opening starts a 150
 * ms dispatcher timer. Each tick reads the cursor's screen position and compares it with the
 * menu's screen rectangle, widened by 5 units on each side. The menu closes as soon as the cursor
 * is outside that rectangle, and closing always stops the timer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace BrireVex
{
    /// <summary>  
    /// 设置一个鼠标点击后仍然存在的ContextMenu  
    /// </summary>  
    internal class ContextMenuWithTimer : ContextMenu
    {
        /// <summary>
        /// A single timer is reused across openings. It is started in OnOpened and stopped in
        /// OnClosed or by the tick itself.
        /// </summary>
        DispatcherTimer dispatcherTimer = new DispatcherTimer();
        /// <summary>  
        /// 鼠标点击在ContgextMenu范围内的运行对比时间(纯粹的鼠标坐标对比时间)  
        /// </summary>  
        TimeSpan mousePointInRectCheckTime = new TimeSpan(0, 0, 0, 0, 150);

        public ContextMenuWithTimer()
            : base()
        {
            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            dispatcherTimer.Interval = mousePointInRectCheckTime;
        }

        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
        }

        protected override void OnOpened(RoutedEventArgs e)
        {
            base.OnOpened(e);
            dispatcherTimer.Start();
        }

        protected override void OnClosed(RoutedEventArgs e)
        {
            dispatcherTimer.Stop();
            base.OnClosed(e);
        }

        /// <summary>  
        /// 一个运动的计时器，始终监视鼠标的点击位置，范围还可以酌情扩展  
        /// </summary>  
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            // A menu closed by other means stops the polling here.
            if (!IsOpen)
            {
                dispatcherTimer.Stop();
                return;
            }

            System.Drawing.Point pt;
            Util.GetCursorPos(out pt);
            Point Mousepoint = new Point(pt.X, pt.Y);
            Point ContextMenupoint = this.PointToScreen(new Point(0, 0));
            // Example: with the menu's origin at (100,200), ActualWidth 200, ActualHeight 100 and
            // both ratios 1.5, the rectangle is x 95, y 195, width 315, height 165.
            Rect ContextMenuScreenRect = new Rect(ContextMenupoint.X - 5, ContextMenupoint.Y - 5, (this.ActualWidth + 10) * Util.dpiXRatio, (this.ActualHeight + 10) * Util.dpiYRatio);

            if (!ContextMenuScreenRect.Contains(Mousepoint))
            {
                IsOpen = false;
                dispatcherTimer.Stop();
            }
        }
    }
}
