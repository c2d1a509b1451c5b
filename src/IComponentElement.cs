/// <summary>
/// Interface used to meet the requirements to become an element.  
/// </summary>
public interface IComponentElement
{
	/// <summary>
	/// Links the element to the StateManager that owns it.
	/// </summary>
	StateManager GetStateManager { get; set; }
}
