/*
 * Declares PlanBAL, which has only an empty public constructor.
 */
using System.Data.SqlClient;
using CoreEntity.Entity;
using CoreEntity.DAL;
using TelnoNia.PublicLibrary;






namespace CoreEntity.BAL
{
    public class PlanBAL
    {




        public PlanBAL()
        {

        }
    }
}
