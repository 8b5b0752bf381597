/// <summary>
/// Subclass of HeadScript that adds no members of its own.
/// </summary>
public class Head2 : HeadScript
{
}
