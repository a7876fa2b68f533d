/*
 * Shows either the 2D or the 3D submenu when the menu button is clicked, chosen by
 * ShareMethods.is3D. Init, Open and Close hide both.
 */
using UnityEngine;
using UnityEngine.UI;

public class RightBottomPanel : UIBase {
	public Button menuBtn;

	public GameObject menu2dPanel;

	public GameObject menu3dPanel;

	public override void Init(){
		menuBtn.onClick.AddListener(() => {
			if (ShareMethods.is3D) {
				menu2dPanel.SetActive (false);
				menu3dPanel.SetActive (true);
			} else {
				menu2dPanel.SetActive (true);

				// The 2D submenu is re-initialised every time it is shown.
				menu2dPanel.GetComponent<RightBottomBase> ().Init ();
				menu3dPanel.SetActive (false);
			}
		});
		menu2dPanel.SetActive (false);
		menu3dPanel.SetActive (false);
	}

	public override void Open(string str){
		base.Open (str);
		menu2dPanel.SetActive (false);
		menu3dPanel.SetActive (false);
	}

	public override void Close(){
		base.Close ();
		CloseRightPop ();

	}

	public void CloseRightPop(){
		menu2dPanel.SetActive (false);
		menu3dPanel.SetActive (false);
	}
}
