/*
 * Calls GlobalFunc.Instance.InitGame once, from this object's Start.
 */
using UnityEngine;

public class GameStart : MonoBehaviour { void Start() { GlobalFunc.Instance.InitGame(); } }
