/*
 * Static game state shared across scenes: level cycle data, score-band weights, scores, language
 * and proverb lists, and story progress. MapRoot reads these tables and updates scores and the
 * current story.
 */
using System.Collections.Generic;
using UnityEngine;

public class mGameData
{    
	public static List<InRound> AutoRandGroup;
	public static List<InCycle> AllCycleGroup;  
	public static Dictionary<string,List<InCycle>> RandCycleGroup;
	public static List<roundWeight> AllWeight;
	public static List<RoundWeightList> AllWeightList;
	/// <summary>
	/// TotalScore is the best score, raised by EndGame when CurrentScore exceeds it.
	/// </summary>
	public static float TotalScore=0,CurrentScore=0;                                                     
	public static bool HasStartGame;
	public static bool isFirst;

	public static string language="EN";
	public static List<List<string>> lanuagelist;
	public static List<string> Currentlanuagelist;


	public static List<List<string>> Proverbs;
	public static List<string> CurrentProverbs;
    
    
	public static List<string> StoryList;//中文故事列表
	public static List<string> StoryListEN;//英文故事列表
	public static Dictionary<string,List<StoryRound> > allStoryWeight;
	public static string CurrentStoryIndex;
}
