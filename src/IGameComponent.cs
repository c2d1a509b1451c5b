/// <summary>
/// Interface used to comply with a GameComponent structure.  
/// Any class that will be made a GameComponent will need to implement
/// this interface.  
/// </summary>
public interface IGameComponent
{
	/// <summary>
	/// Enter life-cycle.  
	/// 
	/// NOTE: Called upon Activation.
	/// </summary>
	void Enter();

	/// <summary>
	/// Leave life-cycle.
	/// 
	/// NOTE: Called upon Deactivation.
	/// </summary>
	void Leave();

    /// <summary>
    /// Called on wake, separately from Enter and Leave.
    /// </summary>
    void OnAwake();
}
