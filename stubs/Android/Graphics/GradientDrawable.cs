// Stand-in for Android.Graphics.Drawables.GradientDrawable: a shape with its fill and stroke colours.
namespace Android.Graphics.Drawables
{
    public enum ShapeType { Rectangle = 0, Oval = 1 }

    public partial class GradientDrawable : Drawable
    {
        ShapeType shape;
        Color fill, stroke;
        public GradientDrawable() { Update(); }
        public void SetShape(ShapeType shape) { this.shape = shape; Update(); }
        /// <summary>
        /// The radius is discarded, whereas Android rounds the corners.
        /// </summary>
        public void SetCornerRadius(float radius) { }
        public void SetColor(int argb) { fill = new Color(argb); Update(); }
        public void SetStroke(int width, Color color) { stroke = color; Update(); }
        void Update() => Source = shape.ToString().ToLowerInvariant() + " " + fill + (stroke != fill ? " stroke " + stroke : "");
    }
}
