/*
 * Splits a coin award across five pooled coin objects. Each one flies along a curved path to the
 * level's coin display and shrinks away in its last half second. When its path ends, it returns
 * itself to the pool, adds its share to the level's bonus and plays a coin sound.
 */
using UnityEngine;
using PathologicalGames;
using DG.Tweening;
using DarkTonic.MasterAudio;

public class CoinBonus : MonoBehaviour 
{
    public int Value;
	void Start () 
    {
	
	}
	
	void Update () 
    {
	
	}

    void OnSpawned()
    {
        
    }

    void OnDespawned()
    {
        
    }

    public static void Spawn(int _value, Vector3 _pos)
    {

            for (int i = 1; i <= 5; i++)
            {
                CoinBonus cb = PoolManager.Pools["level"].Spawn("CoinBonus", _pos, Quaternion.identity).GetComponent<CoinBonus>();
                // Integer division: an award of 12 gives each coin 2, crediting 10 in total, and
                // awards under 5 credit nothing.
                cb.Play(_value / 5);
            }
    }
    void Play(int _value)
    {
        Value = _value;
        transform.localScale = Vector3.one;
        
        Vector3[] posicoes = new Vector3[3]
        {
            gameObject.transform.position,
            new Vector3(Random.Range(-300,300),Random.Range(-300,300),-100),
            Level.instance.CoinGameObject.transform.position,
        };

        transform.DOPath(posicoes, 2, PathType.CatmullRom, PathMode.Ignore,10).OnComplete(Completed);
        transform.DOScale(Vector3.zero, 0.5f).SetDelay(1.5f).SetEase(Ease.InBounce);
        Level.instance.TickToWaitToCompleteLevel = 2;
    }
    void Completed()
    {
        PoolManager.Pools["level"].Despawn(transform);

        Level.instance.CoinBonus += Value;

        MasterAudio.PlaySound("sfx-coins");

    }
}
