/*
 * Keeps enemy sprites layered by height and reports the live enemy count. Enemies add and remove
 * their renderers, and every change sends the count to a WaveSpawner. Once a second the list is
 * sorted so higher sprites draw behind lower ones.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyOrderInLayerManager:  MonoBehaviour
{
   private readonly List<SpriteRenderer> _enemySpR = new();
   public static EnemyOrderInLayerManager Instance;

   private void Awake()
   {
      // Assigned in Awake because enemies register from their Start.
      Instance = this;
   }

   private void Start()
   {
      StartCoroutine(SortRoutine());
   }

   public void Add(SpriteRenderer sp)
   {
      // Duplicates are ignored, so the count matches distinct renderers.
      if (!_enemySpR.Contains(sp))
      {
         _enemySpR.Add(sp);
         UpdateEnemyCounter();
      }
   }

   public void Remove(SpriteRenderer sp)
   {
      if (_enemySpR.Remove(sp))
      {
         UpdateEnemyCounter();
      }
   }

   private void UpdateEnemyCounter()
   {
      WaveSpawner spawner = FindObjectOfType<WaveSpawner>();
      if (spawner != null)
      {
         spawner.UpdateCounter(GetEnemyCount());
      }
      else
      {
         Debug.LogWarning("No WaveSpawner");
      }
   }

   IEnumerator SortRoutine()
   {
      // Runs for the manager's whole life, so enemies that come with later waves are sorted too.
      while (true)
      {
         yield return new WaitForSeconds(1f);
         // Sorted by y from high to low: sprites at y 3 and 1 get orders 0 and 1, so the lower one
         // draws on top.
         _enemySpR.Sort((a, b) => b.transform.position.y.CompareTo(a.transform.position.y));
         for (int i = 0; i < _enemySpR.Count; i++)
         {
            _enemySpR[i].sortingOrder = i;
         }
      }
   }

   private int GetEnemyCount()
   {
      return _enemySpR.Count;
   }
}
