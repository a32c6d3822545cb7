/*
 * Replaces AppContext.Current.ReferenceData in one assignment with what a MasterDataRepository
 * returns, then disposes the repository.
 */
using Logistik.Data;
using Logistik.Shared;

namespace Logistik.ReferenceData
{
    public class ReferenceDataLoader
    {
        public void LoadReferenceData()
        {
            using (MasterDataRepository repository = new MasterDataRepository())
            {
                AppContext.Current.ReferenceData = repository.GetReferenceData();
            }
        }
    }
}
