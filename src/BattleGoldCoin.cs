using UnityEngine;

// A gold coin dropped in battle (pooled by GoldCoinPool).
public class BattleGoldCoin : MonoBehaviour {
}
