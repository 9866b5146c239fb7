namespace QuaneTia
{
    /// <summary>
    /// An image and a caption, shown as one item of a list.
    /// </summary>
    public class ImageCaptionPair<TImage, TCaption>
    {
        public ImageCaptionPair(TImage image, TCaption caption)
        {
            Image = image;
            Caption = caption;
        }
        public TImage Image { get; }
        public TCaption Caption { get; }
    }
}
