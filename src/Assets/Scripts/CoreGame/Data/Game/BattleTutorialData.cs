/*
 * A plain holder for battle tutorial progress: the current tutorial, its stage and a completion
 * flag.
 */
namespace Assets.Scripts.CoreGame.Data.Game
{
    public class BattleTutorialData
    {
        public int CurrentTutorial;
        public bool IsTutorialFinished;
        public int CurrentTutorialStage;
    }
}
