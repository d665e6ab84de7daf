/*
 * Info panel that shows a language-specific image and closes itself on Escape or the close button.
 * Click handlers are attached on enable and removed on disable, so they do not stack across
 * openings. Of the five subscribed buttons, only the close button makes ButtonClicked act.
 */
using UnityEngine;

public class InfoPanelHandler : MonoBehaviour
{
	public UIButton CloseButton;
	public UIButton GirisimButton;
	public UIButton SyritiaButton;
	public UISprite GrisimFabrikasi;
	public UIButton MyButton;
	public UIButton AlnerioButton;

	private void OnEnable()
	{
		// Turkish gets the TR sprite; every other language gets the EN one.
		GrisimFabrikasi.spriteName = ((FacebookManager.LanguageToUse != SystemLanguage.Turkish) ? "Info_GF_EN" : "Info_GF_TR");
		UIEventListener.Get(CloseButton.gameObject).onClick += ButtonClicked;
		UIEventListener.Get(SyritiaButton.gameObject).onClick += ButtonClicked;
		UIEventListener.Get(GirisimButton.gameObject).onClick += ButtonClicked;
		UIEventListener.Get(MyButton.gameObject).onClick += ButtonClicked;
		UIEventListener.Get(AlnerioButton.gameObject).onClick += ButtonClicked;
	}

	private void OnDisable()
	{
		UIEventListener.Get(CloseButton.gameObject).onClick -= ButtonClicked;
		UIEventListener.Get(SyritiaButton.gameObject).onClick -= ButtonClicked;
		UIEventListener.Get(GirisimButton.gameObject).onClick -= ButtonClicked;
		UIEventListener.Get(MyButton.gameObject).onClick -= ButtonClicked;
		UIEventListener.Get(AlnerioButton.gameObject).onClick -= ButtonClicked;
	}

	private void Update()
	{
		// Deactivating the object triggers OnDisable, which removes the click handlers.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			base.gameObject.SetActive(value: false);
		}
	}

	private void ButtonClicked(GameObject go)
	{
		if (go == CloseButton.gameObject)
		{
			base.gameObject.SetActive(value: false);
		}
	}
}
