// Stand-in for the Bing Maps WPF control (a renderer), which no registry here serves: a plain area on which
// each Pushpin is placed by a linear projection of its latitude and longitude; no tiles, no zoom.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Microsoft.Maps.MapControl.WPF
{
    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; private set; }

        public double Longitude { get; private set; }
    }

    public class Pushpin : FrameworkElement
    {
        public Pushpin()
        {
            Width = 10;
            Height = 10;
        }

        public Location Location { get; set; }

        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawEllipse(Brushes.OrangeRed, new Pen(Brushes.White, 1), new Point(5, 5), 5, 5);
        }
    }

    public class Map : Control
    {
        private readonly AreaMapa _area = new AreaMapa { Background = Brushes.LightSteelBlue };

        public Map()
        {
            AddVisualChild(_area);
        }

        public UIElementCollection Children
        {
            get { return _area.Children; }
        }

        public Location ViewportPointToLocation(Point viewportPoint)
        {
            // Ignores any map centre or zoom and maps the whole area onto the globe with no
            // Mercator scaling, unlike the Bing Maps control, which uses the current view. For
            // example, the middle point of the area gives latitude 0 and longitude 0.
            return new Location(90 - viewportPoint.Y / _area.ActualHeight * 180, viewportPoint.X / _area.ActualWidth * 360 - 180);
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return _area;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            _area.Measure(constraint);
            return new Size();
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            _area.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
        }

        private class AreaMapa : Panel
        {
            protected override Size MeasureOverride(Size availableSize)
            {
                foreach (UIElement filho in InternalChildren)
                {
                    filho.Measure(availableSize);
                }
                return new Size();
            }

            protected override Size ArrangeOverride(Size finalSize)
            {
                foreach (UIElement filho in InternalChildren)
                {
                    Pushpin pin = filho as Pushpin;
                    Point ponto = pin == null || pin.Location == null ? new Point() : new Point(
                        (pin.Location.Longitude + 180) / 360 * finalSize.Width,
                        (90 - pin.Location.Latitude) / 180 * finalSize.Height);
                    filho.Arrange(new Rect(new Point(ponto.X - filho.DesiredSize.Width / 2, ponto.Y - filho.DesiredSize.Height / 2), filho.DesiredSize));
                }
                return finalSize;
            }
        }
    }
}
