/// <summary>
/// Declares the two calls a poolable object must implement: Activate and Release.
/// </summary>
public interface IPoolable
{
	void Activate();
	void Release();
}
