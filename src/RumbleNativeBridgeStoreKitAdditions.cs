/*
 * Declares only a private import-name constant, nothing more.
 */
using UnityEngine;

public class RumbleNativeBridgeStoreKitAdditions : MonoBehaviour {
	private const string IMPORT = "__Internal";
}
