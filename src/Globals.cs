/*
 * Holds game-wide state in one lazily created shared instance: the player and enemy transforms,
 * the dragged object, a sound flag, a defeat counter and a two-language string table. Scripts
 * reach it through Instance, while the static limit fields are read without it. The constructor
 * fills the table once, and each lookup in getTranslatedWord picks the string whose index equals
 * the current locale's enum value. The roster lists hold only what addPlayer and addEnemy put in,
 * and the clear methods both destroy those objects and empty the lists.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class Globals {
	/// <summary>
	/// Marked volatile so a thread that skips the lock in Instance reads the published object
	/// rather than a stale null.
	/// </summary>
	private static volatile Globals instance;
	private static object syncRoot = new Object();

	/// <summary>
	/// currentDraggedObject is null when nothing is held; lastDraggedObject keeps the last non-null
	/// value, as the globalDragedObject setter shows.
	/// </summary>
	private Transform currentDraggedObject;
	private Transform lastDraggedObject;

	public static float ZLimit = 0;
	public static float minZ = -100;
	public static float maxZ = 100;
	public static float minX = -80;
	public static float maxX = 80;
	public static float currentY = 0;
	public int enemyDefeated = 0;
	public bool IsSoundOn = true;

	private List<Transform> enemies;
	private List<Transform> players;

	/// <summary>
	/// Order matters: each member's integer is the index into translation.values, so En reads slot
	/// 0 and Ru reads slot 1.
	/// </summary>
	public enum availableLocale{
		En,
		Ru
	};

	public enum words{
		Title,
		Play,
		Locale,
		Round,
		Victory,
		Defeat,
		Replay,
		GoAndTrain,
		WantToQuit,
		Exit,
		Back,
		DoNotShow,
		Tutorial1,
		Tutorial2,
		Tutorial3,
		TapToContinue,
		DefeatedEnemy,
		Record
	}

	/// <summary>
	/// One row of the string table, with one string in values per locale, indexed by
	/// availableLocale.
	/// </summary>
	public struct translation{
		public Globals.words word;
		public List<string>  values;
	}

	public availableLocale currentLocale;
	public List<translation> translations;

	Globals () 
	{
		enemies = new List<Transform>();
		players = new List<Transform>();	
		translations = new List<translation>(System.Enum.GetNames(typeof(words)).Length);
		currentLocale = availableLocale.En;
		fillTranslation();
	}

	private void fillTranslation(){
		// Each row's list is sized for the locale count; Insert at 0 and then at 1 on an empty
		// list appends, so the strings sit in availableLocale order.
		int availableLocalesCount = System.Enum.GetNames(typeof(availableLocale)).Length;
		translation t;

		t = new translation();
		t.word = words.Title;
		t.values = new List<string>(availableLocalesCount);
		t.values.Insert(0, "Snowcraft");
		t.values.Insert(1, "Снежки");
		translations.Add(t);

		t = new translation();
		t.word = words.Play;
		t.values = new List<string>(availableLocalesCount);
		t.values.Insert(0, "Play");
		t.values.Insert(1, "Играть");
		translations.Add(t);

		t = new translation();
		t.word = words.Locale;
		t.values = new List<string>(availableLocalesCount);
		t.values.Insert(0, "English");
		t.values.Insert(1, "Русский");
		translations.Add(t);

		t = new translation();
		t.word = words.Round;
		t.values = new List<string>(availableLocalesCount);
		t.values.Insert(0, "Round");
		t.values.Insert(1, "Раунд");
		translations.Add(t);

		t = new translation();
		t.word = words.Victory;
		t.values = new List<string>(availableLocalesCount);
		t.values.Insert(0, "Victory!");
		t.values.Insert(1, "Победа!");
		translations.Add(t);

		t = new translation();
		t.word = words.Defeat;
		t.values = new List<string>(availableLocalesCount);
		t.values.Insert(0, "Defeat!");
		t.values.Insert(1, "Поражение!");
		translations.Add(t);

		t = new translation();
		t.word = words.Replay;
		t.values = new List<string>(availableLocalesCount);
		t.values.Insert(0, "Replay");
		t.values.Insert(1, "Переиграть");
		translations.Add(t);

		t = new translation();
		t.word = words.GoAndTrain;
		t.values = new List<string>(availableLocalesCount);
		t.values.Insert(0, "Go and practise with your real friends!");
		t.values.Insert(1, "Потренируйся со своими настоящими друзьями!");
		translations.Add(t);

		t = new translation();
		t.word = words.WantToQuit;
		t.values = new List<string>(availableLocalesCount);
		t.values.Insert(0, "Don't go away!");
		t.values.Insert(1, "Не уходи!");
		translations.Add(t);

		t = new translation();
		t.word = words.Exit;
		t.values = new List<string>(availableLocalesCount);
		t.values.Insert(0, "Quit");
		t.values.Insert(1, "Выход");
		translations.Add(t);

		t = new translation();
		t.word = words.Back;
		t.values = new List<string>(availableLocalesCount);
		t.values.Insert(0, "Back");
		t.values.Insert(1, "Назад");
		translations.Add(t);

		t = new translation();
		t.word = words.DoNotShow;
		t.values = new List<string>(availableLocalesCount);
		t.values.Insert(0, "Do not show this again.");
		t.values.Insert(1, "Не показывать это снова.");
		translations.Add(t);

		t = new translation();
		t.word = words.Tutorial1;
		t.values = new List<string>(availableLocalesCount);
		t.values.Insert(0, "Drag a boy to move, aim and dodge snowballs.");
		t.values.Insert(1, "Перетаскивай мальчика, чтобы прицелиться или увернуться от снежков.");
		translations.Add(t);

		t = new translation();
		t.word = words.Tutorial2;
		t.values = new List<string>(availableLocalesCount);
		t.values.Insert(0, "Hold to get more power to throw snowballs.");
		t.values.Insert(1, "Удерживай, чтобы накопить больше сил для броска.");
		translations.Add(t);

		t = new translation();
		t.word = words.Tutorial3;
		t.values = new List<string>(availableLocalesCount);
		t.values.Insert(0, "Release to throw snowball.");
		t.values.Insert(1, "Отпусти, чтобы бросить снежок.");
		translations.Add(t);

		t = new translation();
		t.word = words.TapToContinue;
		t.values = new List<string>(availableLocalesCount);
		t.values.Insert(0, "Tap to continue...");
		t.values.Insert(1, "Коснись для продолжения...");
		translations.Add(t);

		t = new translation();
		t.word = words.DefeatedEnemy;
		t.values = new List<string>(availableLocalesCount);
		t.values.Insert(0, "Hited enemies: ");
		t.values.Insert(1, "Противников повержено: ");
		translations.Add(t);

		t = new translation();
		t.word = words.Record;
		t.values = new List<string>(availableLocalesCount);
		t.values.Insert(0, "Record: ");
		t.values.Insert(1, "Рекорд: ");
		translations.Add(t);
	}

	/// <summary>
	/// Double-checked locking: the outer null test avoids the lock once the instance exists, and
	/// the inner test stops two threads that both saw null from each building one.
	/// </summary>
	public static Globals Instance
	{
		get 
		{
			if (instance == null) 
			{
				lock (syncRoot) 
				{
					if (instance == null) 
						instance = new Globals();
				}		
			}
				
			return instance;
		}
	}

	public Transform globalDragedObject {
		get { return currentDraggedObject;}
		// Setting null releases the current object but keeps the previous one for
		// lastDragedObject; for example, drag A and then set null, and current is null while last
		// is still A.
		set 
		{ 
			currentDraggedObject = value;
			if (currentDraggedObject != null) lastDraggedObject = currentDraggedObject;
		}
	}

	private bool dragEnabled = true;
	public bool DragEnabled {
		get { return dragEnabled;}
		set { dragEnabled = value;}
	}

	public Transform lastDragedObject {
		get { return lastDraggedObject;}
	}
	
	public List<Transform> Enemies{
		get{ return enemies; }
	}

	public List<Transform> Players{
		get{ return players; }
	}

	/// <summary>
	/// Unity defers Destroy to the end of the frame, so the transforms stay readable in the loop;
	/// the list is emptied only after the loop, because changing it during foreach throws.
	/// </summary>
	public void clearPlayers(){
		foreach(Transform player in players){
			Object.Destroy(player.gameObject);
		}
		players.Clear();
	}

	/// <summary>
	/// Same pattern as clearPlayers, for the enemy list.
	/// </summary>
	public void clearEnemies(){
		foreach(Transform enemy in enemies){
			Object.Destroy(enemy.gameObject);
		}
		enemies.Clear();
	}

	public void addPlayer(Transform playerObject){
		players.Add(playerObject);
	}

	public void addEnemy(Transform enemyObject){
		enemies.Add(enemyObject);
	}

	/// <summary>
	/// Makes the given collider pass through every character on one side. Only the tags "Player"
	/// and "Enemy" are handled, and any other tag changes nothing. Each roster entry needs a child
	/// named after its tag that carries a collider.
	/// </summary>
	public void setIgnorCollisionByTag(Collider collider, string objectTag){
		switch(objectTag){
		case "Player":
			foreach(Transform player in players){
				Physics.IgnoreCollision(collider, player.FindChild("Player").collider);
			}
			break;
		case "Enemy":
			foreach(Transform enemy in enemies){
				Physics.IgnoreCollision(collider, enemy.FindChild("Enemy").collider);
			}
			break;
		}
	}

	/// <summary>
	/// Tells each player character that it won; an entry whose child has no CharacterScript is
	/// skipped.
	/// </summary>
	public void playerWin(){
		foreach(Transform player in players){
			CharacterScript characterScript = 
				(CharacterScript) player.FindChild("Player").gameObject.GetComponent(typeof (CharacterScript));
			if (characterScript)
				characterScript.gotWin();
		}
	}

	/// <summary>
	/// On a player defeat the win goes to the enemies: each enemy's CharacterScript gets gotWin.
	/// </summary>
	public void playerDefeated(){
		foreach(Transform enemy in enemies){
			CharacterScript characterScript = 
				(CharacterScript) enemy.FindChild("Enemy").gameObject.GetComponent(typeof (CharacterScript));
			if (characterScript)
				characterScript.gotWin();
		}
	}

	/// <summary>
	/// Flips between the two locales; getTranslatedWord uses the new value on its next call.
	/// </summary>
	public void switchLocale(){
		switch(currentLocale){
			case availableLocale.En: 
				currentLocale = availableLocale.Ru;
				break;
			case availableLocale.Ru:
				currentLocale = availableLocale.En;
				break;
		}
	}

	/// <summary>
	/// Linear search over the rows; returns string.Empty when no row matches the requested word.
	/// </summary>
	public string getTranslatedWord(words word){
		foreach(translation t in translations){
			if (t.word == word) return t.values[(int)currentLocale];
		}
		return string.Empty;
	}
}
