/*
 * Binds a grid cell's visuals to a Square model. Awake caches the child state managers, text
 * fields and letter display. SetSquare subscribes to the square's change, kill and collect events
 * and pushes its current state once, and SquareChanged then refreshes only what changed.
 * Coin-collect effects are spawned per event, tracked in a list, and destroyed by Update when
 * their animation ends, or by OnDestroy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GridScript : MonoBehaviour
{
	private GameObject m_root;
	private StateManager m_rootSM;
	private StateManager m_attribSM;

	private TextSynchro m_specialPowerText;
	private TextSynchro m_letterText;

	public Square square;

	public LetterScript letter;

	public Animation m_SpecialSquareAnimation;

	private bool m_killEnabled = false;
	private ParticleEmitter m_killParticle;
	private float m_killTime = 0.5f;

	/// <summary>
	/// Holds the Coin child of each spawned collect prefab; removal destroys that child's parent,
	/// the spawned instance itself.
	/// </summary>
	private List<GameObject> m_collectCoinAnimations = new List<GameObject>();

	public GameObject Root
	{
		get { return m_root; }
	}

	public StateManager RootStateManager
	{
		get { return m_rootSM; }
	}
	public StateManager AttributeStateManager
	{
		get { return m_attribSM; }
	}

	public void Awake()
	{
		m_root = gameObject;
		m_rootSM = (StateManager)m_root.GetComponent (typeof(StateManager));

		// SpecialSquare, SpecialSquarePower and RandomLetter must exist as children, because their
		// Transform is used without a null check.
		Transform t = transform.Find( "SpecialSquare");
		m_SpecialSquareAnimation = t.gameObject.GetComponent<Animation>();
		m_attribSM = (StateManager)t.gameObject.GetComponent(typeof(StateManager));

		t = transform.Find( "SpecialSquarePower");
		m_specialPowerText = (TextSynchro)t.GetComponent (typeof(TextSynchro));

		t = transform.Find("RandomLetter");
		m_letterText = (TextSynchro)t.GetComponent(typeof(TextSynchro));

		// search for a letter script if we dont have one
		if( letter == null)
		{
			// BattleLetter is preferred over Prefab_MagicLetter; if neither child exists, letter
			// stays null, yet SetSquare needs it.
			t = transform.Find( "BattleLetter");
			if( t == null)
				t = transform.Find( "Prefab_MagicLetter");
			if( t != null)
			{
				letter = (LetterScript)t.GetComponent( typeof(LetterScript));
				// The found letter starts hidden; SetLetter later shows it only when the square
				// holds a letter.
				letter.Root.SetActiveRecursively( false);
			}
		}
	}

	/// <summary>
	/// Subscribes before the first refresh so later changes reach SquareChanged; the three Set
	/// calls copy the current highlight, magic-circle and letter state. OnDestroy unsubscribes from
	/// whichever square is stored at that time.
	/// </summary>
	public void SetSquare(Square s, ParticleEmitter emitter = null)
	{
		square = s;
		
		// adding call back for each square
		square.SquareChanged += new SquareChangedHandler(SquareChanged);
		square.CallKill += new System.Action<CallKillAction>(OnCallKillAction);
		square.PlayCollectAnimation += new System.Action(OnPlayCollectAnimation);

		m_killParticle = emitter;

		SetGridState();
		SetMagicCircle();
		SetLetterInLetterScript();
	}

	/// <summary>
	/// Moves the emitter onto this cell before each burst, so the burst appears here wherever the
	/// emitter was left.
	/// </summary>
	public void PlayKillParticles()
	{
		if( m_killParticle != null)
		{
			Debug.Log( "Play Kill particle");
			m_killParticle.transform.position = transform.position;
			m_killParticle.Emit();
		}
	}

	/// <summary>
	/// Unsubscribes so the square stops calling this component, and destroys unfinished coin
	/// effects, since Update no longer runs to remove them.
	/// </summary>
	void OnDestroy()
	{
		if( square != null)
		{
			square.SquareChanged -= new SquareChangedHandler(SquareChanged);
			square.CallKill -= OnCallKillAction;
			square.PlayCollectAnimation -= OnPlayCollectAnimation;
		}

		foreach( GameObject go in m_collectCoinAnimations)
		{
			Destroy( go.transform.parent.gameObject );
		}
		m_collectCoinAnimations.Clear();
	}

	/// <summary>
	/// One attribute picks both the SpecialSquare state and the power text, e.g. MagicWord3 gives
	/// MC_WordValue with W and x3.
	/// </summary>
	private void SetMagicCircle()
	{
		string s =	GetSquareStateString( square.MagicCircle);
		SetPowerText( square.MagicCircle);
		m_attribSM.ChangeState ("SpecialSquareStates", s);
	}

	public void StartSpecialSquareAnimation()
	{
		if( m_SpecialSquareAnimation != null)
		{
			m_SpecialSquareAnimation.Play();
		}
		else
		{
			Debug.LogError( "Animation is null");
		}
	}
	/// <summary>
	/// Plays the named clip instead of the default one; both overloads only log an error when
	/// SpecialSquare has no Animation.
	/// </summary>
	public void StartSpecialSquareAnimation(string anim)
	{
		if( m_SpecialSquareAnimation != null)
		{
			m_SpecialSquareAnimation.Play( anim);
		}
		else
		{
			Debug.LogError( "Animation is null");
		}
	}
	public bool IsSquareAnimRunning()
	{
		return m_SpecialSquareAnimation.isPlaying;
	}

	private void SetLetterInLetterScript()
	{
		letter.SetLetter( square.Letter, false);
	}
	
	/// <summary>
	/// Active maps to Visible and Highlight to Highlight; any other highlight state passes an empty
	/// state name.
	/// </summary>
	private void SetGridState()
	{
		string s = string.Empty;
		if( square.HighlightState == HighlightState.Active)
			s = "Visible";
		else if( square.HighlightState == HighlightState.Highlight)
			s = "Highlight";
		
		m_rootSM.ChangeState( "GridFieldStates", s);
	}

	public LetterScript GetLetterScript()
	{
		return letter;
	}


	/// <summary>
	/// Restarts the kill timer at 0.5 seconds and, like PlayKillParticles, bursts the emitter at
	/// this cell.
	/// </summary>
	public void OnCallKillAction(CallKillAction action)
	{
		m_killEnabled = true;
		m_killTime = 0.5f;

		if( m_killParticle != null)
		{
			m_killParticle.transform.position = transform.position;
			m_killParticle.Emit();
		}
	}

	/// <summary>
	/// Each call spawns its own instance, so overlapping collects don't interfere; only the Coin
	/// child's animation decides when the instance is destroyed.
	/// </summary>
	internal void OnPlayCollectAnimation()
	{
		GameObject go = (GameObject)GameObject.Instantiate( RootStart.Instance.m_Battle.m_CoinCollectPrefab, transform.position, transform.rotation);
		Transform t = go.transform.FindChild( "Coin");
		m_collectCoinAnimations.Add(t.gameObject);
		t.animation.Play( "Battle_Coin_Collect");
		Transform p = go.transform.FindChild( "Explosion_Particles");
		// Turning off continuous emission and calling Emit once gives a single burst.
		p.particleEmitter.emit = false;
		p.particleEmitter.Emit();
	}

	/// <summary>
	/// Regular and Temp variants share state names; index 0 of each word range maps to MC_Trap and
	/// 1 to 9 to MC_WordValue. Any unlisted attribute logs an error and falls back to Empty, like
	/// None.
	/// </summary>
	public static string GetSquareStateString( SquareAttribute attrib)
	{
		string str = string.Empty;
		switch( attrib)
		{
		case SquareAttribute.None: str = "Empty"; break;
		case SquareAttribute.MagicLetter0:
		case SquareAttribute.MagicLetter1:
		case SquareAttribute.MagicLetter2:
		case SquareAttribute.MagicLetter3:
		case SquareAttribute.MagicLetter4:
		case SquareAttribute.MagicLetter5:
		case SquareAttribute.MagicLetter6:
		case SquareAttribute.MagicLetter7:
		case SquareAttribute.MagicLetter8:
		case SquareAttribute.MagicLetter9:
			str = "MC_LetterValue"; break;
		case SquareAttribute.MagicWord0: str = "MC_Trap"; break;
		case SquareAttribute.MagicWord1:
		case SquareAttribute.MagicWord2:
		case SquareAttribute.MagicWord3:
		case SquareAttribute.MagicWord4:
		case SquareAttribute.MagicWord5:
		case SquareAttribute.MagicWord6:
		case SquareAttribute.MagicWord7:
		case SquareAttribute.MagicWord8:
		case SquareAttribute.MagicWord9:
			str = "MC_WordValue"; break;
		case SquareAttribute.CoinSmall: str = "Coins_1"; break;
		case SquareAttribute.CoinMedium: str = "Coins_2"; break;
		case SquareAttribute.CoinLarge: str = "Coins_3"; break;
		case SquareAttribute.HealCoinSmall: str = "HealCoins_1"; break;
		case SquareAttribute.HealCoinMedium: str = "HealCoins_2"; break;
		case SquareAttribute.HealCoinLarge: str = "HealCoins_3"; break;
		case SquareAttribute.DmgCoinSmall: str = "DamageCoins_1"; break;
		case SquareAttribute.DmgCoinMedium: str = "DamageCoins_2"; break;
		case SquareAttribute.DmgCoinLarge: str = "DamageCoins_3"; break;
		case SquareAttribute.DmgHealCoinSmall: str = "HealDamageCoins_1"; break;
		case SquareAttribute.DmgHealCoinMedium: str = "HealDamageCoins_2"; break;
		case SquareAttribute.DmgHealCoinLarge: str = "HealDamageCoins_3"; break;
		case SquareAttribute.Blocked: str = "Obstacles"; break;
		case SquareAttribute.Invisible: str = "Invisible"; break;
		case SquareAttribute.TempMagicLetter0:
		case SquareAttribute.TempMagicLetter1:
		case SquareAttribute.TempMagicLetter2:
		case SquareAttribute.TempMagicLetter3:
		case SquareAttribute.TempMagicLetter4:
		case SquareAttribute.TempMagicLetter5:
		case SquareAttribute.TempMagicLetter6:
		case SquareAttribute.TempMagicLetter7:
		case SquareAttribute.TempMagicLetter8:
		case SquareAttribute.TempMagicLetter9:
			str = "MC_LetterValue"; break;
		case SquareAttribute.TempMagicWord0: str = "MC_Trap"; break;
		case SquareAttribute.TempMagicWord1:
		case SquareAttribute.TempMagicWord2:
		case SquareAttribute.TempMagicWord3:
		case SquareAttribute.TempMagicWord4:
		case SquareAttribute.TempMagicWord5:
		case SquareAttribute.TempMagicWord6:
		case SquareAttribute.TempMagicWord7:
		case SquareAttribute.TempMagicWord8:
		case SquareAttribute.TempMagicWord9: str = "MC_WordValue"; break;
		case SquareAttribute.Requirement: str = "RandomLetter"; break;
			
		default: Debug.LogError( "Unhandled Square Attribute in GridScript.cs"); str = "Empty"; break;
		}
		return str;
	}

	private void SetPowerText( SquareAttribute attrib)
	{
		string str = attrib.ToString();
		if( str.Contains( "Word"))
		{
			// Power is the enum name's last character, so names must end in one digit:
			// TempMagicLetter5 gives L and x5.
			int power = Convert.ToInt32( str.Substring(str.Length - 1, 1));
			m_specialPowerText.Text = LocaHelper.Tr( "magic_word_identifier_char", "W");
			m_letterText.Text = "x" + power.ToString();
			m_letterText.gameObject.active = true;
			m_specialPowerText.gameObject.active = true;
		}
		else if( str.Contains( "Letter"))
		{
			int power = Convert.ToInt32( str.Substring(str.Length - 1, 1));
			m_specialPowerText.Text = LocaHelper.Tr( "magic_letter_identifier_char", "L");
			m_letterText.Text = "x" + power.ToString();
			m_letterText.gameObject.active = true;
			m_specialPowerText.gameObject.active = true;
		}
		else if( str.Contains( "Requirement"))
		{
			// Shows the square's required letter but leaves the power text as it was; names
			// without Word, Letter or Requirement hide and clear both texts.
			m_letterText.Text = square.RegLetter;
			m_letterText.gameObject.active = true;
		}
		else
		{
			m_specialPowerText.gameObject.active = false;
			m_letterText.gameObject.active = false;
			m_letterText.Text = string.Empty;
			m_specialPowerText.Text = string.Empty;
		}
	}

	public void SquareChanged(object sender, SquareChangedEventArgs args)
	{
		// Other properties are ignored.
		switch (args.Property)
		{
		case SquareProperty.Letter:
			SetLetterInLetterScript();
			break;

		case SquareProperty.HighlightState:
			SetGridState();
			break;

		case SquareProperty.MagicCircle:
			SetMagicCircle();
			break;

		default:
			break;
		}
	}

	public void Update()
	{
		if( m_collectCoinAnimations.Count > 0)
		{
			// Walks backwards so RemoveAt does not shift an element that has not been checked yet.
			for( int i=m_collectCoinAnimations.Count-1; i>=0; --i)
			{
				if( !m_collectCoinAnimations[i].animation.isPlaying)
				{
					Destroy( m_collectCoinAnimations[i].transform.parent.gameObject);
					m_collectCoinAnimations.RemoveAt( i);
				}
			}
		}
	}
}
