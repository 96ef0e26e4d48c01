/*
 * Holds a view's title, opacity and scale as plain mutable values. The setters store any value,
 * including null or out-of-range floats, without checks.
 */
namespace App.Inventory
{
    public class ViewState
    {
        private string title;
        /// <summary>
        /// Opacity and scale are 0 until they are set.
        /// </summary>
        private float opacity;
        private float scale;

        public string Title
        {
            get
            {
                return this.title;
            }
            set
            {
                this.title = value;
            }
        }

        public float Opacity
        {
            get
            {
                return this.opacity;
            }
            set
            {
                this.opacity = value;
            }
        }

        public float Scale
        {
            get
            {
                return this.scale;
            }
            set
            {
                this.scale = value;
            }
        }
    }
}
