/*
 * Picks random values through Unity's generator. Every picker goes through NextInt, which returns
 * an integer from 0 up to, but not including, its maximum. The Choose overloads map that index to
 * one of their arguments with equal chance. RandomIndexByProb instead returns an index weighted by
 * a list of integer weights.
 */
using System;
using System.Collections.Generic;
public static class RandomHelper
{
     public static T Choose<T>(params T[] items)
     {
          int index = NextInt(items.Length);
         return items[index];
     }

    /// <summary>
    /// 返回大于等于0，但小于maximum的整数
    /// </summary>
     /// <param name="maximum"></param>
     /// <returns></returns>
     public static int NextInt(int maximum)
     {
         return UnityEngine.Random.Range(0, maximum);
     }

     public static T Choose<T>(T a, T b)
     {
         int index = NextInt(2);
         switch (index)
         {
             case 0:
                 return a;
             default:
                 return b;
         }

     }

     public static T Choose<T>(T a, T b, T c)
     {
         int index = NextInt(3);
         switch (index)
         {
             case 0:
                 return a;
             case 1:
                 return b;
             default:
                 return c;
         }
     }

     public static T Choose<T>(T a, T b, T c, T d)
     {
         int index = NextInt(4);
         switch (index)
         {
             case 0:
                 return a;
             case 1:
                 return b;
             case 2:
                 return c;
             default:
                 return d;
         }
     }

     /// <summary>
     /// Builds running totals of the weights, draws a number below the grand total, and returns the
     /// first index whose running total exceeds that draw. For example, weights [2,3,5] give totals
     /// [2,5,10], and a draw of 4 lands on index 1. Index 1 therefore wins for draws 2 through 4,
     /// three chances in ten.
     /// </summary>
     public static int RandomIndexByProb(List<int> probs)
     {
         List<int> ratios = new List<int>();

         for (int i = 0; i < probs.Count; i++)
         {
             if (i == 0)
             {
                 ratios.Add(probs[i]);
             }
             else
             {
                 ratios.Add(ratios[i - 1] + probs[i]);
             }
         }

         if (ratios.Count <= 0)
         {
             // An empty weight list returns -1 before any draw is made.
             return -1;
         }

         int index = -1;
         //随机数保证至少能取到最后一个ratio值，避免超出边界
         int ran = NextInt(ratios[ratios.Count - 1]);
         for (int i = 0; i < ratios.Count; i++)
         {
             if (ratios[i] > ran)
             {
                 index = i;
                 break;
             }
         }

         return index;
     }


}
