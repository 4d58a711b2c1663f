/// <summary>
/// How a finished model is reviewed: a still picture or a turning video.
/// </summary>
public enum ReviewType
{
    Picture,
    Video
}
