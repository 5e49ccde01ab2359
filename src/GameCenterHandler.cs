/*
 * Holds one lazily created instance that turns game item events into achievement IDs and passes
 * them to ReportProgress. It also keeps a callback that runs once when the platform service
 * reports it has started. UnlockItem and MaxItem map a GameData item key to one of the static
 * achievement strings, and ShowLeaderboardUI forwards to ShowLeaderboardUIWithCreation. Callers
 * reach every member through the static i property.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;

public class GameCenterHandler
{
	
 	private static GameCenterHandler _instance;
	
	/// <summary>
	/// Creates the instance on the first read and returns that same object on every later read;
	/// nothing else assigns _instance.
	/// </summary>
	public static GameCenterHandler i
	{
		
		get
		{
			if ( _instance == null )
			{
				_instance = new GameCenterHandler();
				
			}
			
			return _instance;
		}
	}
	
	
	private  Leaderboard                     m_curLeaderboard;
    private  string                          m_curLeaderboardID;
	
	private  eLeaderboardTimeScope         m_TimeScope;
    
	
	public static string AchCompleteTutorial = "WzAchmt0";	
	public static string AchPlayFirstGame = "WzAchmt1";	
	public static string AchUnlockBomb = "WzAchmt2";	
	public static string AchUnlockMagnet = "WzAchmt3";	
	public static string AchUnlockTimeBonus = "WzAchmt4";	
	public static string AchMaxBroom = "WzAchmt5";	
	public static string AchMaxBomb = "WzAchmt6";	
	public static string AchMaxMagnet = "WzAchmt7";	
	public static string AchMaxTimeBonus = "WzAchmt8";	
	public static string AchScore10000 = "WzAchmt10";	
	public static string AchScore50000 = "WzAchmt11";	
	
	
	
	
	
	private bool IsActive = true;
	
    private  int                                 	m_maxScoreResults               = 20;
	

	
	
	private string _leaderboardID = "WzGRnk0";
	
	
	
	/// <summary>
	/// Subscribers are notified once: ReportDelegate invokes this field and then sets it to null,
	/// so a caller that wants another notification must subscribe again.
	/// </summary>
	public OnInit OnGameCenterInit;
	
	
	
	public delegate void OnInit();
	

	
	public bool IsAuthenticated()
	{
		
			
		return false;
	}
	
	public void Init()
	{
		
		
		
		
	}
	
	
	
	public void LeaderBoard()
	{
		
		
	}
	
	private bool IsAvailable()
	{
		return false;
	}
	
	public void OpenCenter()
	{
		
	}
	
	public void ReportProgress(string _achievementID)
	{
		
		
	}
	

    private void AddNewResult(string message)
    {
        Debug.Log(message);
    }
	
	
	private void AuthenticateUser()
    {
        
    }
	
	
	
	public void ShowAchievementsUI()
    {
		
    }
	
	
	public void ShowLeaderboardUIWithCreation()
    {
		
    }
	

	
	private void OnLoadScoresFinished(Score[] scoreList, Score userScore) 
	{
		
	    
	}

    public void ShowLeaderboardUI()
    {
		ShowLeaderboardUIWithCreation();
    }

    private void AppendResult(string message)
    {

		Debug.Log (message);
    }
	
	
	private void ReportDelegate()
	{
		if ( OnGameCenterInit != null )
		{
			OnGameCenterInit();
			
			OnGameCenterInit = null;
		}
	}
	
	public void UnlockItem(string key)
	{
		// A key that matches none of the branches leaves this empty, and ReportProgress is still
		// called with it.
		string achievementID = string.Empty;
		
		if ( key == GameData.KEY_BOMB )
		{
			achievementID = AchUnlockBomb;
		}else if ( key == GameData.KEY_MAGNET )
		{
			achievementID = AchUnlockMagnet;
		}else if ( key == GameData.KEY_CLOCK )
		{
			achievementID = AchUnlockTimeBonus;
		}
		
		ReportProgress( achievementID );
	}
	
	/// <summary>
	/// Uses the same mapping as UnlockItem but for the maxed-out achievements, and it also handles
	/// the broom key, which UnlockItem has no branch for.
	/// </summary>
	public void MaxItem(string key)
	{
		string achievementID = string.Empty;
		
		if ( key == GameData.KEY_BOMB )
		{
			achievementID = AchMaxBomb;
		}else if ( key == GameData.KEY_MAGNET )
		{
			achievementID = AchMaxMagnet;
		}else if ( key == GameData.KEY_CLOCK )
		{
			achievementID = AchMaxTimeBonus;
		}else if ( key == GameData.KEY_BROOM )
		{
			achievementID = AchMaxBroom;
		}
		
		ReportProgress ( achievementID );
	}
	
}
