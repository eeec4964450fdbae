/*
 * Gives menus the shared AppController, then lets subclasses finish their setup through OnSetup.
 */
using TORVEVIK.UnityToolkit.UI;
using UnityEngine;

public class UIMenu : UIMenuBase
{
	protected AppController appController;

	public void Setup(AppController controller)
	{
		this.appController = controller;

		OnSetup();
	}

	public virtual void OnSetup()
	{
	}
}
