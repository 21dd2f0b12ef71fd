/*
 * Keeps the file path, file name and tag string for user game data.
 */
using UnityEngine;

public class UserGameData : NonMonoManager<UserGameData>
{
private string m_strFilePath = string.Empty;
private string m_strFileName = "NotUserGameData.bin";

private string S_BD_TAG = "BD";

public UserGameData(){}

public void LoadGameData(){}
public void SaveGameData(){}

}
