/*
 * Declares an empty class whose only member is a parameterless constructor.
 */
namespace Bellanor.WordWizards.GameLogic.PlayerManagement
{
	public class MagicLetter
	{
		public MagicLetter ()
		{
		}
	}
}
