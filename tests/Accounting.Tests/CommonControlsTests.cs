/*
 * Checks two controls from Elredor.Common.Controls: the order and visibility of the panel's
 * minimize and restore events, and that the date control returns the date it was given when the
 * thread culture reads month first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Elredor.Common.Controls;
using Xunit;

namespace Accounting.Tests
{
    public class CommonControlsTests
    {
        [Fact]
        public void CollapsablePanelMinimizesAndRestoresWithItsEvents()
        {
            List<string> events = new List<string>();
            CollapsablePanel panel = new CollapsablePanel();
            // Each handler records Visible as it fires. The expected list therefore shows the
            // panel still visible during Minimizing, hidden by Minimized and visible again at
            // Restored.
            panel.PanelMinimizing += (s, e) => events.Add("minimizing:" + panel.Visible);
            panel.PanelMinimized += (s, e) => events.Add("minimized:" + panel.Visible);
            panel.PanelRestored += (s, e) => events.Add("restored:" + panel.Visible);

            panel.MinimizePanel();
            panel.RestorePanel();

            Assert.Equal(new[] { "minimizing:True", "minimized:False", "restored:True" }, events);
        }

        [Fact]
        public void DateTimeControlReadsBackItsDateUnderAMonthFirstCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            try
            {
                DateTimeControl control = new DateTimeControl();
                // Day 25 cannot be a month, so a day and month swap under en-US would not read
                // back as this date.
                control.Value = new DateTime(2024, 3, 25);

                Assert.Equal(new DateTime(2024, 3, 25), control.Value);
            }
            finally
            {
                // The thread's culture is put back even if an assertion fails, so later tests on
                // this thread keep the original one.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
