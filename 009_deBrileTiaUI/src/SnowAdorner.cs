/*
 * Draws falling snow over an adorned element. One hundred flakes hold their positions as fractions
 * of the element's size, and a 20 ms DispatcherTimer moves each flake down and requests a redraw.
 * OnRender scales the fractions by RenderSize, so the flakes keep their spread when the element is
 * resized.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;

namespace de.BrileTia.UI
{
    public class SnowAdorner : Adorner
    {
        public const int Amount = 100;

        public SnowAdorner(UIElement adornedElement) : base(adornedElement)
        {
            var rand = new Random();
            snowFlakes = new List<SnowFlake>(Amount);
            for (int i = 0; i < Amount; i++)
            {
                // All flakes draw from one Random, so each gets its own starting position, speed
                // and size.
                snowFlakes.Add(SnowFlake.New(rand));
            }

            // The timer is stopped when the adorner is removed from the layer and started again
            // when it is added back.
            timer = new DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(20) };
            timer.Tick += Timer_Tick;
            timer.Start();
            Loaded += (s, e) => timer.Start();
            Unloaded += (s, e) => timer.Stop();

        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            foreach (var snowFlake in snowFlakes)
            {
                snowFlake.Draw(drawingContext, RenderSize);
            }
        }
        private List<SnowFlake> snowFlakes;
        private readonly DispatcherTimer timer;

        private void Timer_Tick(object sender, EventArgs e)
        {
            foreach (var snowFlake in snowFlakes)
            {
                snowFlake.Update(RenderSize);
            }
            InvalidateVisual();
        }

        private class SnowFlake
        {
            public double ProgressPerTick { get; private set; }
            public double Size { get; private set; }
            public double X { get; private set; }
            public double Y { get; private set; }

            /// <summary>
            /// Each coordinate starts in [0,1). Speed is 0.005 to 0.015 of the height per tick, and
            /// the radius is 0.5 to 5.5 units; e.g. at 0.01 per tick and 50 ticks a second, a flake
            /// crosses the element in two seconds.
            /// </summary>
            public static SnowFlake New(Random rand)
            {
                return new SnowFlake()
                {
                    X = rand.NextDouble(),
                    Y = rand.NextDouble(),
                    ProgressPerTick = (rand.NextDouble() + 0.5) / 100,
                    Size = (rand.NextDouble() + 0.1) * 5,
                };
            }

            internal void Draw(DrawingContext drawingContext, Size renderSize)
            {
                drawingContext.DrawEllipse(Brushes.WhiteSmoke, new Pen(Brushes.LightGray, 0.5), new Point(renderSize.Width * X, renderSize.Height * Y), Size, Size);
            }

            internal void Update(Size renderSize)
            {
                // Wraps past the bottom edge back to the top and keeps the overshoot, e.g. 0.995 +
                // 0.01 = 1.005 becomes 0.005; X never changes.
                Y += ProgressPerTick;
                if (Y > 1)
                {
                    Y -= 1;
                }
            }
        }

    }
}
