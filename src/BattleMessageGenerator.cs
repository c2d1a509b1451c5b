/*
 * Has the same signature as MessageGeneratedEventHandler: it receives one generated message
 * string.
 */
using UnityEngine;

public delegate void BattleMessageGeneratedEventHandler(string message);
