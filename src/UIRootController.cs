/*
 * Switches the top-level menus in response to AppController and core-game events. Starting or
 * continuing a game shows the in-game menu, exiting returns to the main menu, and game over shows
 * the game-over screen over the others. Awake hands the controller to every child UIMenu, so each
 * menu has it before it is shown.
 */
using TORVEVIK.UnityToolkit.UI;
using UnityEngine;

public class UIRootController : MonoBehaviour
{
	[SerializeField] private AppController appController;
	[SerializeField] public UIMainMenu mainMenu;
	[SerializeField] public UICoreGame coreGame;
	[SerializeField] public UIGameOver gameOver;
	[SerializeField] public UISagaMapMenu sagaMap;

	UIMainMenu currentMainMenu;

	private void Awake()
	{
		InitSubMenus();

		appController.onCohortChanged.AddListener(InitMainMenu);
		appController.onGameExited.AddListener(OnGameExited);
		appController.coreGame.onGameStarted.AddListener(OnCoreGameStarted);
		appController.coreGame.onGameContinued.AddListener(OnCoreGameStarted);
		appController.coreGame.onGameOver.AddListener(OnGameOver);
	}

	void Start()
	{
		InitMainMenu();

		if(currentMainMenu != null)
		{
			currentMainMenu.Show();
		}
	}

	void InitSubMenus()
	{
		// The true argument includes inactive menus, so hidden screens are set up too.
		var allMenus = GetComponentsInChildren<UIMenu>(true);
		foreach(var m in allMenus)
		{
			m.Setup(appController);
		}
	}

	void InitMainMenu() 
	{
		currentMainMenu = mainMenu;
	}

	public void OnGameExited()
	{
		if(currentMainMenu != null)
		{
			currentMainMenu.Show();
		}

		GetComponent<UIMenusController>().HideAllExcept(currentMainMenu);

		// This runs after HideAllExcept, so the saga map stays open on top of the main menu.
		if(appController.coreGame.CurrentChallenge != null || appController.ShouldShowMap())
		{
			if(sagaMap)
			{
				sagaMap.Show();
			}
		}
	}

	public void OnCoreGameStarted()
	{
		if(coreGame != null)
		{
			coreGame.Show();
		}

		GetComponent<UIMenusController>().HideAllExcept(coreGame);
	}

	public void OnGameOver()
	{
		if(gameOver != null)
		{
			gameOver.Show();
		}
	}
}
