/// <summary>
/// Plain data holder for one multiplayer challenge: the two names, the numeric challenge ID and the
/// string opponent ID, both scores, the award amount, the level ID, the type and status enums, and
/// two read flags. Every Set method stores its value without any checks, and every Get method
/// returns the stored field unchanged.
/// </summary>
public class MultiplayerChallenge
{	
	/// <summary>
	/// Until a setter is called, the string fields are null, the numbers are 0, the bools are false
	/// and the enums hold their zero value.
	/// </summary>
	private string m_strChallengerName;
	private string m_strChallengeeName;
	private int m_iChallengeID;
	private string m_strOpponentID;
	private int m_iUserScore;
	private int m_iOpponentScore;
	private float m_fAwardAmount;
	private string m_strLevelID;

	private MultiplayerChallengeType m_eMultiplayerType;
	private MultiplayerChallengeStatusType m_eStatusType;

	/// <summary>
	/// The two read flags are set and read separately, and nothing in this class ties them to each
	/// other or to the names.
	/// </summary>
	private bool m_bIsFromRead;
	private bool m_bIsToRead;

	public void SetChallengeType(MultiplayerChallengeType p_eType) {m_eMultiplayerType = p_eType;}
	public MultiplayerChallengeType GetChallengeType() {return m_eMultiplayerType;}

	public void SetChallengeStatus(MultiplayerChallengeStatusType p_eType) {m_eStatusType = p_eType;}
	public MultiplayerChallengeStatusType GetChallengeStatus() { return m_eStatusType;}

	public void SetOpponentID(string p_strID){m_strOpponentID = p_strID;}
	public string GetOpponentID() {return m_strOpponentID;}	

	public void SetOpponentScore(int p_iScore) {m_iOpponentScore = p_iScore;}
	public int GetOpponentScore() {return m_iOpponentScore;}

	public int GetUserScore() {return m_iUserScore;}
	public void SetUserScore(int p_iScore) {m_iUserScore = p_iScore;}

	public void SetLevelUniqueId(string p_strLevelId){	m_strLevelID = p_strLevelId;}
	public string GetLevelUniqueId() { return m_strLevelID; }

	public void SetIsFromRead(bool p_bool) {m_bIsFromRead = p_bool;}
	public bool IsFromRead() {return m_bIsFromRead;}

	public void SetIsToRead(bool p_bool) {m_bIsToRead = p_bool;}
	public bool IsToRead() {return m_bIsToRead;}

	public void SetAwardAmount(float p_fAmount) {m_fAwardAmount = p_fAmount;}
	public float GetAwardAmount() {return m_fAwardAmount;}	

	public void SetChallengeID(int p_iChallengeID) {m_iChallengeID= p_iChallengeID;}
	public int GetChallengeID() {return m_iChallengeID;}

	public void SetChallengerName(string p_strName) {m_strChallengerName = p_strName;}
	public string GetChallengerName() {return m_strChallengerName;}

	public void SetChallengeeName(string p_strName) {m_strChallengeeName = p_strName;}
	public string GetChallengeeName() {return m_strChallengeeName;}
}
