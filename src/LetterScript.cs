using UnityEngine;

/// <summary>
/// Shows one Letter as a tile: character, power, count, quality border and up to six effect
/// markers.
/// </summary>
public class LetterScript : MonoBehaviour
{
	// root of this letter object
	public GameObject root;
	
	// text field of this letter object
	public TextSynchro letterText;
	// plane behind the letter text
	public GameObject letterPlane;

	public Letter letter;
	private Vector3 m_startPosition;

	// these text field show the power of the letter and how many copies of the letter we have
	public TextSynchro letterPower;
	public TextSynchro letterCount;

	// this statemanager is responsitble for changing the state of this letter
	// example: normal letter has Box around
	//          magic letter has Border in quality color
	public StateManager letterStateManager;

	// letter effect manager
	// used to make interpolating between states possible
	public StateManager[] letterEffectManager = new StateManager[6];

	#region getter/setter
	public GameObject Root
	{
		get { return root; }
	}

	public Letter GetLetter()
	{
		return letter;
	}

	// letter position animation var
	private bool m_IsAnimating = false;
	private Vector3 m_AnimaitonStartPosition;
	private Vector3 m_AnimationTargetPosition;
	private float m_AnimationDuration;
	private Vector3 m_AnimationStep;

	public bool IsAnimating
	{
		get { return m_IsAnimating;	}
		set { m_IsAnimating = value; }
	}
	
	#endregion

	public void OnDestroy()
	{

		if( letter != null)
		{
			// removing call back for each square
			letter.LetterExchanged -= LetterExchanged;
			letter.LetterChanged -= LetterChanged;
		}
	}

	public void Awake()
	{
		// Lifts the tile 20 units towards the camera; resetting later restores this lifted spot.
		m_startPosition = transform.localPosition + new Vector3(0,0,-20);
		transform.localPosition = m_startPosition;
	}

	public void SetStartPosition(Vector3 newStartPos)
	{
		m_startPosition = newStartPos;
	}

	private void SetLetterTextTransparency(float value)
	{
		if (letterPower != null)
		{
			letterPower.SetTransparency(value);
		}

		if (letterCount != null)
		{
			letterCount.SetTransparency(value);
		}

		if (letterText != null)
		{
			letterText.SetTransparency(value);
		}
	}

	// sets the quality state of the letter
	// changes the quality border around the letter and the quality text
	public void SetQualityState(int q)
	{
		// if there is no state manager => return
		if( letterStateManager == null)
			return;
		
		// string which keeps track of the state id
		string id = string.Empty;
		string state = string.Empty;

		// change the id, if we are on the battle screen or not
		if( this.transform.parent.gameObject.layer == 8 || this.gameObject.name == "DraggedLetter" || this.gameObject.name == "Prefab_BattleLetter(Clone)")
		{
			id = "MagicLetterStates";
		}
		else
		{
			id = "MagicBarLetterStates";
		}

		// reset letter transparency
		if (q != -3)
		{
			SetLetterTextTransparency(1f);
		}
		
		// see if we want the locked border
		if( q == -3)
		{
			// Locked tiles are dimmed to 0.2 only outside battles.
			if (RootStart.Instance.CurrentGameState != GameStateEnum.Battle)
			{
				SetLetterTextTransparency(0.2f);
			}
			state = "Locked";
		}

		// else select the state based on quality
		if( q == -2) // letterbox
			state = "LetterBox";
		else if( q == -1) // false
			state = "False";
		else if( q == 0)
			state = "Bronce";
		else if( q == 1)
			state = "Silver";
		else if( q == 2)
			state = "Gold";
		
		// select the quality state
		letterStateManager.ChangeState( id, state);
	}

	public void SetPositionAnimation( Vector3 from, Vector3 to, float duration)
	{
		m_IsAnimating = true;
		m_AnimaitonStartPosition = from;
		m_AnimationTargetPosition = to;
		this.transform.position = from;
		m_AnimationDuration = duration;
		// Per-second step, e.g. 10 units over 0.5 s is 20 per second; the last frame snaps to the
		// target, so overshoot is removed.
		m_AnimationStep = (to - from) / duration;
	}

	public void Update()
	{
		if( m_IsAnimating)
		{
			transform.position += Time.deltaTime * m_AnimationStep;
			m_AnimationDuration -= Time.deltaTime;
			if( m_AnimationDuration <= 0)
			{
				transform.position = m_AnimationTargetPosition;
				m_IsAnimating = false;
			}
		}
	}

	/// <summary>
	/// The previous letter's handlers are removed before the new letter's are added.
	/// </summary>
	public void SetLetter(Letter l, bool addToDelegate = false)
	{
		// removes the old letter's call backs
		OnDestroy();
		letter = l;
		
		// just in case awake wasn't called
		if(  Root == null)
		{
			Awake();
		}

		if( letter != null)
		{
			// adding call back for each square
			letter.LetterExchanged += new LetterExchangedHandler(LetterExchanged);
			letter.LetterChanged += new LetterChangedHandler(LetterChanged);
		}

		// Setting active false also moves the tile back to its start position.
		active = letter != null;

		if( letter != null)
		{
			letterText.Text = letter.Character.ToString();
		}

		if( letter != null)
		{
			SetLetterAttributes();
		}
	}
	
	public string LetterText
	{
		get { return letterText.Text; }
	}

	public void SetLetterAttributes()
	{
		if (letterEffectManager == null)
		{
			return;
		}

		// Slots 0 to 3 show damage first and then energy, e.g. damage 1 and energy 2 fills slot 0
		// with damage and slots 1 and 2 with energy.
		for (int i = 0; i < 4; i++)
		{
			if (letterEffectManager[i] == null)
				continue;
			if (i < letter.Damage)
			{
				letterEffectManager[i].ChangeState("LetterEffectStates", "DamageEffect" );
			}
			else if (i < letter.Damage + letter.Energy)
			{
				letterEffectManager[i].ChangeState("LetterEffectStates", "EnergyEffect");
			}
			else
			{
				letterEffectManager[i].ChangeState("LetterEffectStates", "Empty");
			}
		}

		// Slots 4 and 5 do the same for magic damage and magic energy.
		for (int i = 4; i < 6; i++)
		{
			if (letterEffectManager[i] == null)
				continue;
			if (i - 4 < letter.MagicDamage)
			{
				letterEffectManager[i].ChangeState("LetterEffectStates", "MagicDamageEffect");
			}
			else if (i - 4 < letter.MagicDamage + letter.MagicEnergy)
			{
				letterEffectManager[i].ChangeState("LetterEffectStates", "MagicEnergyEffect");
			}
			else
			{
				letterEffectManager[i].ChangeState("LetterEffectStates", "Empty");
			}
		}		
		
		// set letter power
		if (letterPower != null)
		{
			// The shown power is the letter's value plus the player's quality for that character.
			letterPower.Text = (letter.LetterValue + 
				DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).GetLetterQuality(letter.Character)).ToString();
		}
		
		// set letter count
		if (letterCount != null)
		{
			letterCount.Text = "x" + DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).GetLetterCountCurrent(letter.Character).ToString();
		}
		
		// set border around letter
		try
		{
			// Battle letters get their border from highlight changes, so this branch sets it only
			// elsewhere or on the world map.
			if( RootStart.Instance.CurrentGameState == GameStateEnum.WorldMap
			   || !this.gameObject.name.Contains("BattleLetter") )
			{
				if (letter.HighlightState == HighlightState.Blocked)
				{
					SetQualityState(-3);
				}
				else
				{
					SetQualityState(DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).GetLetterQuality(letter.Character));
				}
			}
		}
		catch
		{
			Debug.Log( "crashed again");
		}
	}

	public void LetterChanged(object sender, LetterChangedEventArgs args)
	{
		switch (args.Property)
		{
		case LetterProperty.Character:
			//set letter text
			if( letterText != null)
				letterText.Text = letter.Character.ToString();
			else
				Debug.LogError( "Letter Text of Letter Script is null");
			break;

		case LetterProperty.HighlightState:
			// if letter is null you fail the purpose ;)
			if( letter == null)
			{
				Debug.LogWarning( "Letter is null - dont expected");
				return;
			}

			// see if we dont want a special box-texture around the letter
			if( letter.HighlightState == HighlightState.False)
			{
				SetQualityState(-1);
			}
			else if( letter.HighlightState == HighlightState.None || letter.HighlightState == HighlightState.Active) // set letterbox
			{
				SetQualityState(-2);
			}
			else if (letter.HighlightState == HighlightState.Blocked)
			{
				SetQualityState(-3);
			}
			else // else set the box around the letter based on quality
			{
				SetQualityState(
					DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).GetLetterQuality(letter.Character));
			}
			break;

		case LetterProperty.Quality:
			// setting of quality is done in HighlightState
			break;

		case LetterProperty.Attributes:
			SetLetterAttributes();
			break;

		default:
			break;
		}
	}

	public void LetterExchanged(object sender, LetterExchangeEventArgs args)
	{
		InfrastructureComponentContainer.Get<Battle>().PlayLetterExchangedAnimation( transform, args.m_SkillEffect);
	}

	public bool active
	{
		get { return root.active; }
		set 
		{
			if (!value)
			{
				ResetToStartPossition();
			}

			root.SetActiveRecursively(value);

			if (letterPlane != null)
			{
				// The plane stays hidden whichever way the tile is toggled.
				letterPlane.active = false;
			}
		}
	}

	public void ResetToStartPossition()
	{
		// Awake here only re-applies the 20 unit lift; root comes from the inspector.
		if (root == null)
		{
			Awake();
		}

		root.transform.localPosition = m_startPosition;
	}
}
