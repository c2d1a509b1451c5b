/// <summary>
/// StepAnim takes a float time and returns a bool; prev and next link items together.
/// </summary>
public interface ISpriteAnimatable
{
	bool StepAnim(float time);

    ISpriteAnimatable prev { get; set; }

    ISpriteAnimatable next { get; set; }
}
