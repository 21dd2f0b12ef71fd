/*
 * Shows a server and a local save summary side by side and lets the player keep one. SelectData
 * stores the choice, and 0.2 s later ProcessData downloads the server copy or uploads the local
 * one. Backing out logs out softly unless the sync was started manually.
 */
using UnityEngine;

public class CloudConflictOverlay : BaseAnimatedOverlay<CloudConflictOverlay>
{
    public enum SelectDataType
    {
        Server,
        Local
    }

    [SerializeField] private SelectDataItem m_dataItemServer;
    [SerializeField] private SelectDataItem m_dataItemLocal;


    SelectDataType m_dataProcessType = SelectDataType.Server;
	
	public void SetServerContent(string p_date, string p_stage, int p_cards, int p_coins, int p_bucks)
	{
		m_dataItemServer.SetContent(p_date, p_stage, p_cards, p_coins, p_bucks);
	}

	public void SetLocalData(string p_date, string p_stage, int p_cards, int p_coins, int p_bucks)
	{
		m_dataItemLocal.SetContent(p_date, p_stage, p_cards, p_coins, p_bucks);
	}

	public override void Open()
	{
		base.Open();
	}
	
    public void SelectData(SelectDataType p_type)
    {
		SfxMngr.PlaySfxUI(SfxUiType.Positive);

        m_dataProcessType = p_type;
        // ProcessData reads the stored choice only when it runs, so a second selection within 0.2
        // s makes both pending calls use the newer choice.
        Invoke("ProcessData", 0.2f);
    }
    
    void ProcessData()
    {
        if (m_dataProcessType == SelectDataType.Server)
        {
            CYVERAServer.AutoDownload();
        }
        else
        {
            CYVERAServer.AutoUpload();
        }
    }

	public override void OnClickBack ()
	{
		base.OnClickBack ();
		if(!CYVERAServer.IsManualSync)
		{
			CYVERAServer.SoftLogout();
		}
	}
}
