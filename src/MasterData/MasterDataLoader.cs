/*
 * Replaces named tables in the shared AppContext.Current.MasterData DataSet with fresh query
 * results. Each Load method opens its own repository in a using block, so the repository is
 * disposed after its one query, and passes the table to SetTable under a fixed name. LoadPartners
 * and LoadLM2007Partners both write Partners, so whichever runs last decides which source the
 * table holds.
 */
using System.Data;
using Logistik.Data;
using Logistik.Shared;

namespace Logistik.MasterData
{
    /// <summary>
    /// Fills the tables of AppContext.Current.MasterData, from the own database or from the
    /// Logistic manager 2007 database; Partners has the same columns from either.
    /// </summary>
    public class MasterDataLoader
    {
        public void LoadMasterData()
        {
            using (MasterDataRepository repository = new MasterDataRepository())
            {
                SetTable("OrgUnits", repository.GetOrgUnits());
            }
        }

        public void LoadAllowedOUs()
        {
            using (MasterDataRepository repository = new MasterDataRepository())
            {
                // AppContext.Current.OrgUnitData must already be set, because its OUID selects the
                // rows.
                SetTable("AllowedOUs", repository.GetAllowedOUs(AppContext.Current.OrgUnitData.OUID));
            }
        }

        public void LoadPartners()
        {
            using (MasterDataRepository repository = new MasterDataRepository())
            {
                SetTable("Partners", repository.GetPartners());
            }
        }

        public void LoadLM2007Partners()
        {
            using (LogisticDBRepository repository = new LogisticDBRepository(AppContext.Current.Logistic2007ConnString))
            {
                SetTable("Partners", repository.GetPartners());
            }
        }

        public void LoadLM2007ExchangeRates()
        {
            using (LogisticDBRepository repository = new LogisticDBRepository(AppContext.Current.Logistic2007ConnString))
            {
                SetTable("ExchangeRates", repository.GetExchangeRates());
            }
        }

        public void LoadLM2007CustomsTariff()
        {
            using (LogisticDBRepository repository = new LogisticDBRepository(AppContext.Current.Logistic2007ConnString))
            {
                SetTable("CustomsTariff", repository.GetCustomsTariff());
            }
        }

        private void SetTable(string name, DataTable table)
        {
            DataSet masterData = AppContext.Current.MasterData;
            // DataSet.Tables.Add throws DuplicateNameException on a name already present, so the
            // old table is removed first and the DataSet only ever holds the latest load.
            if (masterData.Tables.Contains(name))
                masterData.Tables.Remove(name);

            // The table is renamed before Add, so it lands under the expected key whatever name
            // the repository gave it.
            table.TableName = name;
            masterData.Tables.Add(table);
        }
    }
}
