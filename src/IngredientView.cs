/*
 * UI counter for one ingredient: setting m_Count stores the value and shows it as two digits,
 * capped at "99", e.g. 5 shows "05".
 */
using UnityEngine;

public class IngredientView : MonoBehaviour
{
		internal StateManager m_StateMgr;
		public string m_IngredientName;
		private int _Count;

		internal int m_Count
		{
				get
				{
						return _Count;
				}
				set
				{
						_Count = value;
						if (_Count > 99)
						{
								m_Amount.Text = "99";
								return;
						}

						m_Amount.Text = _Count.ToString("00");
		
				}
		}
		
		public TextSynchro m_Amount;

		void Awake()
		{
				m_StateMgr = GetComponent<StateManager>();
		}
		}
