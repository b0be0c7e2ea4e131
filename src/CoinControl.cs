/*
 * Holds only a public isCoinDeath flag and has no behaviour of its own.
 */
using UnityEngine;

public class CoinControl : MonoBehaviour {

	public bool isCoinDeath;
}
