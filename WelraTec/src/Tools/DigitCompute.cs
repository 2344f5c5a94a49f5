/*
 * Increments the trailing decimal number of a string, such as a serial code. It keeps the prefix
 * and the digit width unless a carry adds a digit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace WelraTec.Tools
{
  public class DigitCompute
  {
    //+num
    static char Plus(char letter, int num,out bool isCarry) {
      isCarry = false;
      int num1 = Convert.ToInt32(letter.ToString());
      int total = num1 + num;
      int q =  total / 10;
      int y = total % 10;
      if(q > 0) isCarry = true;
      return Convert.ToChar(y.ToString());
    }


    public static string PlusOne(string no) {


      Stack<char> sc = new Stack<char>();
      // Trace for "AB129": the last non-digit is at index 1, so s is "129". Digits are popped from
      // the right: 9 becomes 0 with a carry, 2 becomes 3, and 1 stays, giving "AB130". "99" gives
      // "100", "A009" gives "A010", and a string ending in a non-digit is returned unchanged.
      int a = no.ToList().FindLastIndex(c => !char.IsDigit(c));
      string s = no;
      if (a == -1)
      {
        s = no;
      }
      else
      {
        if(a == no.Length - 1)
        {
          return no;
        }
        s = no.Substring(a + 1);
      }

      s.ToList().ForEach(c => sc.Push(c));


      Stack<char> scResult = new Stack<char>();
      bool isCarry = false;

      int index = 0;
      while (sc.Count > 0) {
        char letter = sc.Pop();
        char re = letter;
        if (index++ == 0)
        {
          re = Plus(letter, 1, out isCarry);
        }
        // After the first digit, a digit changes only while a carry is pending. For the first
        // digit this repeats the same addition, so its result is unchanged.
        if (index != 0 & isCarry) {
          re = Plus(letter, 1, out isCarry);
        }
        scResult.Push(re);
      }
      if (isCarry) { 
        scResult.Push('1');
      }
      StringBuilder sb = new StringBuilder();
      while (scResult.Count > 0) {
        sb.Append(scResult.Pop());
      }

      return no.Substring(0, a + 1) + sb.ToString();
    }
  }
}
