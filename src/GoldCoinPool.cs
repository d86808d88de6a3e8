using UnityEngine;
using System.Collections.Generic;

public class GoldCoinPool : MonoBehaviour {

	public static GoldCoinPool I;
	
	public BattleGoldCoin goldCoinPrefab;
	public int poolSize;
	
    private List<BattleGoldCoin> _pool;
	private int _current;
	private int _nextCounter;
	
    public void Awake () {
        I = this;
		
		_current = 0;
		
        _pool = new List<BattleGoldCoin>(poolSize);
		
        // poolSize must be positive, since GetNext indexes the pool at the cursor and Next takes
        // the cursor modulo poolSize.
        for(int i = 0; i < poolSize; i++) {
			var obj = Instantiate(goldCoinPrefab, Vector3.zero, Quaternion.identity);
            obj.gameObject.SetActive(false);
            obj.transform.parent = transform;
			obj.name = goldCoinPrefab.name + "_" + i;
			_pool.Add(obj);
		}
	}
	
	private void Next()
	{
		_current++;
		_current = _current % poolSize;
	}
	
    public BattleGoldCoin GetNext () {
		BattleGoldCoin obj = _pool[_current];
		Next();
		_nextCounter = 0;
		// Checks up to poolSize more entries. If all are active, the loop wraps back to the entry
		// at the starting cursor, which the check below then deactivates.
		while(obj.gameObject.activeSelf && _nextCounter < poolSize) {
			obj = _pool[_current];
			Next ();
			_nextCounter++;
		}
		if(obj.gameObject.activeSelf) {
			obj.gameObject.SetActive(false);
		}
        return obj;
    }
 
    public BattleGoldCoin SpawnNext (Vector3 position) {
        var obj = GetNext ();
        obj.gameObject.SetActive(true);
        obj.transform.position = position;
		return obj;
    }
}
