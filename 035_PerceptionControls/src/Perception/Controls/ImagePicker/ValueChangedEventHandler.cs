namespace Perception.Controls.ImagePicker
{
    /// <summary>
    /// Raised when an image picker's chosen image changes.
    /// </summary>
    public delegate void ValueChangedEventHandler(object sender, ImageEventArgs e);
}
