// Stand-in for NGUI's UISprite: only the width that FunctionScript sets.
using UnityEngine;

public class UISprite : MonoBehaviour {
	public int width;
}
