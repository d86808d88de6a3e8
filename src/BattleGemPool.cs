using UnityEngine;
using System.Collections.Generic;

public class BattleGemPool : MonoBehaviour {

	public static BattleGemPool I;
	
	public BattleGem battleGemPrefab;
	public int poolSize;
	
    private List<BattleGem> _pool;
	private int _current;
	private int _nextCounter;
	
    public void Awake () {
        I = this;
		
		_current = 0;
		
        _pool = new List<BattleGem>(poolSize);
		
        // poolSize must be positive, because GetNext indexes _pool[_current] and Next takes the
        // cursor modulo poolSize.
        for(int i = 0; i < poolSize; i++) {
			var obj = Instantiate(battleGemPrefab, Vector3.zero, Quaternion.identity);
            obj.gameObject.SetActive(false);
            obj.transform.parent = transform;
			obj.name = battleGemPrefab.name + "_" + i;
			_pool.Add(obj);
		}
	}
	
	private void Next()
	{
		_current++;
		_current = _current % poolSize;
	}
	
    public BattleGem GetNext () {
		BattleGem obj = _pool[_current];
		Next();
		_nextCounter = 0;
		// This checks at most poolSize more entries. With poolSize 3, the cursor at 0 and all
		// entries active, obj ends as _pool[0] and the cursor ends at 1, so the check below reuses
		// _pool[0].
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
 
    public BattleGem SpawnNext (Vector3 position) {
        var obj = GetNext ();
        obj.gameObject.SetActive(true);
        obj.transform.position = position;
		return obj;
    }

}
