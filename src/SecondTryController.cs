/*
 * Runs the pop-up that offers another try when lives run out, with game time frozen while it is
 * open. OnEnable picks one of three offers: use a stored second chance, buy one with VP at the
 * first SecondChance upgrade price, or tell the player it cannot be afforded. Accepting adds 10
 * lives, and Close restores the time scale and ends the game if lives are still zero or fewer.
 */
using UnityEngine;

public class SecondTryController : AXMenuActionListener {
	public UserProfile profile;
	public LevelController controller;

	private State state=State.Buy;
	private Price price;
	/// <summary>
	/// Time scale saved on enable and restored in Close.
	/// </summary>
	private float oldTimeScale;

	public override void ButtonPressed(XMenuButton button)
	{
		switch(button.action)
		{
		case "ButtonCancel":
			Close();
			break;
		case "ButtonOk":
			switch(state)
			{
			case State.Buy:
				// Buying costs the upgrade price in VP; Use below spends a stored chance instead.
				profile.vp-=price.amount;
				FinalScore.Instance.lifesLeft+=10;
				controller.UpdateDisplay();
				Close();
				break;
			case State.Use:
				profile.secondChances--;
				FinalScore.Instance.lifesLeft+=10;
				controller.UpdateDisplay();
				Close();
				break;
			case State.NoMoney:
				Close();
				break;
			}
			break;
		}
	}

	private void Close()
	{
		gameObject.SetActiveRecursively(false);
		// Runs on cancel too, so declining with no lives left leads to game over.
		if(FinalScore.Instance.lifesLeft<=0)
		{
			controller.GameOver();
		}
		Time.timeScale=oldTimeScale;
	}

	void OnEnable()
	{
		oldTimeScale=Time.timeScale;
		Time.timeScale=0;
		
		if(GameDataManager.Instance!=null)
			profile=GameDataManager.Instance.userProfile;
		
		price=ShopItemDatabase.WorldUpgrades[WorldUpgradeType.SecondChance][0].Price;
		
		Debug.Log("cost: "+price.amount);
		
		// With nothing to spend, the pop-up closes at once without being shown.
		if(profile.secondChances<1 && profile.vp<price.amount)
		{
			Close();
		}
		else
		{
			SetupFields();
		}
	}

	private void SetupFields()
	{
		XMenuLabel message=transform.Find("Message").GetComponent<XMenuLabel>();
		string[] lines=GameDictionary.GetLines(DictKey.secondTryQuestion);
		
		if(profile.secondChances>0)
		{
			message.Text=lines[0].Replace("<number>",profile.secondChances.ToString());
			state=State.Use;
		}
		else if(profile.vp>=price.amount)
		{
			message.Text=lines[1].Replace("<price>",
			this.price.PriceTag);
			state=State.Buy;
		}
		else
		{
			message.Text=lines[2];
			state=State.NoMoney;
		}
	}
	
	private enum State
	{
		Buy,Use,NoMoney
	}
}
