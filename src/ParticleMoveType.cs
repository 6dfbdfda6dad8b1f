/// <summary>
/// The bend of a flying effect's path; types without a case of their own in GetMovePath take the
/// LeftUp bend.
/// </summary>
public enum ParticleMoveType
{
    LeftUp,
    LeftUpSmall,
    RightUpSmall,
    Circle,
    RightFirst,
    UpFirst
}
