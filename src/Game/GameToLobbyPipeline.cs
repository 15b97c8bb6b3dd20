/*
 * Relays pause, unpause and game-end notifications through events on a lazily created singleton;
 * each tell method raises its event only when it has subscribers.
 */
namespace Game
{
	public class GameToLobbyPipeline
	{
		static GameToLobbyPipeline _inst;
		public static GameToLobbyPipeline Inst
		{
			get
			{
				if (_inst == null)
				{
					_inst = new GameToLobbyPipeline();
				}

				return _inst;
			}
			// Assigning Inst does nothing.
			set { }
		}

		public delegate void UIEvent();
		public delegate void GameEndEvent(GameResult _result);

		public event UIEvent onGamePaused;
		public event UIEvent onGameUnpaused;
		public event GameEndEvent onGameEnded;

		public void tellGamePaused()
		{
			if (onGamePaused != null)
			{
				onGamePaused();
			}
		}

		public void tellGameUnpaused()
		{
			if (onGameUnpaused != null)
			{
				onGameUnpaused();
			}
		}

		public void tellGameEnded(GameResult _result)
		{
			if (onGameEnded != null)
			{
				onGameEnded(_result);
			}
		}
	}
}
