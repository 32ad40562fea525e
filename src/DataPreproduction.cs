/*
 * A data source chosen by name: writes are ignored, and reads return a new empty dictionary for
 * every name, including the two names that are recognized.
 */
using System.Collections.Generic;

class DataPreproduction : DataAccess
{
   public DataPreproduction(string dataname)
   {
      _dataname = dataname;
   }

   private string _dataname;

   public override void setData(Dictionary<int, string> data)
   {
      
   }

   public override Dictionary<int, string> getData()
   {
      Dictionary<int, string> result= new Dictionary<int, string>();

      // Both recognized names and any other name give the same empty result, so callers never get
      // entries from this class.
      switch(_dataname)
      {
      case ":EnemyList":
         result= new Dictionary<int, string>();
         break;

      case ":HealthGauge":
         result= new Dictionary<int, string>();
         break;
      }
      return result;
   }

}
