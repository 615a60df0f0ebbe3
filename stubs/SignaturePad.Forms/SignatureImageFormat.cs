// Stand-in for SignaturePad.Forms.SignatureImageFormat (the file format a signature image is given in).
namespace SignaturePad.Forms
{
    /// <summary>
    /// File format of a signature image.
    /// </summary>
    public enum SignatureImageFormat
    {
        /// <summary>
        /// PNG, with a transparent background.
        /// </summary>
        Png
    }
}
