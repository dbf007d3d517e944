/// <summary>
/// Declares one member, Update, which receives an integer depth.
/// </summary>
public interface FRenderableLayerInterface
{
	void Update(int depth);
}
