/*
 * Empty model with only a parameterless constructor.
 */
namespace Game.Scripts.Model
{
    public class StarsModel
    {
        public StarsModel()
        {
        }
    }
}
