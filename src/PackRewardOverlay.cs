using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PackRewardOverlay : BaseAnimatedOverlay<PackRewardOverlay>
{
	//---------------------------------- INSPECTOR VARIABLES ----------------------------------//

	//	Type of cards pack
	[SerializeField]
	CardPack m_cardPack;				

	//	Check whether a card pack reward was earned
	public static bool HasCardPackReward()
	{
		if(NonMonoManager<GameMngr>.Instance.IsMilestoneLevel(-1)
		&& NonMonoManager<GameMngr>.Instance.GetStars() >= Constants.MAX_STARS 
		&& NonMonoManager<GameMngr>.Instance.PrevStars < Constants.MAX_STARS)
		{
			return true;
		}

		return false;
	}

	//------------------------------- INTERFACE METHODS ---------------------------//
	
	public override void Open()
	{
		base.Open();

		//	Card pack index
		m_cardPack.m_CardPackIndex = NonMonoManager<GameMngr>.Instance.CurrentGamePerStage == 10 ? 0 : 1;

		//	Set card info
		m_cardPack.SetLayoutContents();
	}

	//------------------------------- BUTTON EVENT HANDLERS ---------------------------//
	
	public void OnClickClaim()
	{
		//	PICK CARD CONTENTS
		PickPackContents();

		//	SHOW CARD LIST OVERLAY
		ShowCardList();

		//	SAVE CARD INVENTORY
		SaveMngr.Instance.SavePlayerData();

		BaseCanvas<TopBarHud>.Instance.UpdateCards();
		
		Close();
	}

	//--------------------------------- PICK CARD METHODS -------------------------//

	//	Select random card contents in a card pack
	public void PickPackContents()
	{
		List<int> listPickResults = new List<int>();
		List<int> listUpgradeResults = new List<int>();

		card.Database.Instance().PickPackContents(m_cardPack.m_CardPackIndex, ref listPickResults, ref listUpgradeResults);

		//	RESET CARD PROGRESS UPON GETTING THE SAME CARD
		card.Database.Instance().ProcessLevelledUpCards(listPickResults, listUpgradeResults);		

		//	ADD PICKED CARDS INTO THE PLAYER'S INVENTORY
		card.Database.Instance().AddContentsToInventory(listPickResults, listUpgradeResults);		

		//	SET CARD INFO INTO THE CARD LIST
		BaseCanvas<CardPackOpenOverlay>.Instance.SetPackContents(listPickResults, listUpgradeResults);
	}

	//------------------------------- CARD LIST METHODS -----------------------------------//

	//	Show card list overlay for displaying card contents in a card pack	
	public void ShowCardList()
	{
		//	Close current overlay then open card list overlay
		BaseCanvas<CardPackOpenOverlay>.Instance.OpenByIndex(m_cardPack.m_CardPackIndex, OnCloseCardPackOverlay);
	}

	//	Proceed to endgame rewards later afterwards
	void OnCloseCardPackOverlay()
	{
		BaseCanvas<EndGameRewardOverlay>.Instance.Open();
	}
}
