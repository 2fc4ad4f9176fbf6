namespace ESRI.ArcGIS.Mobile {
    /// <summary>
    /// Represents the size of text.
    /// <para /> <para /> <see cref="Display.MeasureText(string)"/>
    /// </summary>
    public struct TextSize {
        /// <summary>Expresses the size of the text as an empty TextSize.</summary>
        public static readonly TextSize Empty;

        /// <summary>
        /// Setting both fields to zero only restates the struct default, so Empty and new
        /// TextSize() are equal and both report IsEmpty.
        /// </summary>
        static TextSize() {
            Empty = new TextSize();

            Empty.Width = 0;
            Empty.Height = 0;
        }

        /// <summary>Gets the text width.</summary>
        public double Width;

        /// <summary>Gets the text height.</summary>
        public double Height;

        /// <summary>Gets a value indicating whether this TextSize is empty.</summary>
        public bool IsEmpty {
            // Exact floating-point test: a size with any nonzero width or height, however small,
            // is not empty.
            get { return Width == 0 && Height == 0; }
        }
    }
}
