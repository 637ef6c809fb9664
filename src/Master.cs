/*
 * Holds game-wide static state: the current and previous game state, the game mode and flags that
 * other classes read, for example LevelModelManager checking GameState each frame.
 */
using UnityEngine;

/// <summary>
/// 保留游戏模式，启动时初始化
/// </summary>
public class Master:MonoBehaviour
{

	/// <summary>
	/// 设置单一游戏模式
	/// </summary>
	/// <param name="state">State.</param>
	public static void SetState(GameState state)
	{
		// Writes the same field as the GameState setter.
		gameState = state;
	}
	
	/// <summary>
	/// 设置游戏模式
	/// </summary>
	/// <param name="mode">Mode.</param>
	public static void SetGameMode(GameMode mode)
	{
		gameMode = mode;
	}
	
	public static void SetPreState(GameState state)
	{
		preGameState = state;
	}
	
	public static bool isLevelMode;//贺岁限时玩法是true
	public static GameMode gameMode = GameMode.NormalRun;
	public static GameMode preGameMode = GameMode.None;
	private static GameState gameState = GameState.None;
	/// <summary>
	/// A public field, so direct writes bypass the logging in PreGameState.
	/// </summary>
	public static GameState preGameState = GameState.Pause;

	public static bool IsGameRun//只是方便判断
	{
		get{return gameState == GameState.Running;}
	}

	public static GameState GameState {
		get {
			return gameState;
		}
		set {
			gameState = value;
		}
	}
	public static GameState PreGameState {
		get {
			Debug.Log("get preGameState:"+preGameState);
			return preGameState;
		}
		set {
			// Logs the value being replaced, because it runs before the assignment.
			Debug.Log("set preGameState:"+preGameState);
			preGameState = value;
		}
	}

	public static bool canPause = true;
}
