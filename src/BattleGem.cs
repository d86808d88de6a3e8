using UnityEngine;

// A gem dropped in battle (pooled by BattleGemPool).
public class BattleGem : MonoBehaviour {
}
