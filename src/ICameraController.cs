/// <summary>
/// A camera mode on a ZoomableCamera's object; ZoomableCamera enables one at a time.
/// </summary>
public interface ICameraController
{
}
