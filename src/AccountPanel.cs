/*
 * Shows the player's coin and diamond counts and nickname on a UI panel, read from GameManager's
 * saved account data. GetInstance lazily creates one shared instance. Init has to run before
 * either refresh method, because it builds the text lists and sets the transform they read.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class AccountPanel : PanelBase {
	public List<Text> coinText;
	public List<Text> diamondText;
	private static AccountPanel _instance;
	public AccountPanel(){

	}
	public static AccountPanel GetInstance(){
		if (_instance == null) {
			_instance = new AccountPanel ();
		}
		return _instance;
	}
	public void Init(Transform t){
		transform = t;
		coinText = new List<Text> ();
		diamondText = new List<Text> ();
		coinText.Add (t.FindChild ("money/coin").GetComponent<Text> ());
		diamondText.Add (t.FindChild ("money/diamond").GetComponent<Text> ());
		RefreshMoney ();
		RefreshName ();
	}
	public void RefreshMoney(){
		// Every listed label gets the same saved value.
		for (int i = 0; i < coinText.Count; i++) {
			coinText [i].text = GameManager.GetInstance ().savedata.account.coin + "";
		}
		for (int i = 0; i < diamondText.Count; i++) {
			diamondText[i].text = GameManager.GetInstance ().savedata.account.diamond + "";
		}
	}
	public void RefreshName(){
        // A nickname of "0" is shown as a blank name.
        if (GameManager.GetInstance().savedata.account.nickname == "0") {
			transform.FindChild ("name").GetComponent<Text> ().text = "";
		} else {
			transform.FindChild ("name").GetComponent<Text> ().text = GameManager.GetInstance ().savedata.account.nickname;
		}
	}
}
