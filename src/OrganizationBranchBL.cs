/*
 * Business logic for organization branches, backed by the extended master-detail accessor for
 * DEMasterDetails.OrganizationBranch. Each public method gets a fresh accessor from
 * CreateDALInstance and returns its result. SaveMasterDetail runs ValidateMasterDetail on the
 * branch row first. If validation throws, the save call is never reached and the exception passes
 * to the caller. The parameterless GetMasterRow caches a blank row and builds later new rows from
 * its table.
 */
using System.Data;
using Bralerio.Shared.DataAccess;
using Bralerio.AppServices.DataAccess.IDAL.VMGold;
using Bralerio.AppServices.DataAccess.DALFactory.VMGold;

using Bralerio.Shared.VMGold;
namespace Bralerio.AppServices.BusinessLogic.VMGold
{
  public class OrganizationBranchBL
  {
    /// <summary>
    /// Blank branch row from the first parameterless GetMasterRow call; its Table provides the
    /// schema for later new rows.
    /// </summary>
    DataRow OrganizationBranchNewRow = null;
    /// <summary>
    /// Set by the constructor and passed to every factory created here.
    /// </summary>
    DataLib dataLibrary = null;

    public OrganizationBranchBL(DataLib dataLib)
    {
      dataLibrary = dataLib;
    }

    /// <summary>
    /// Returns the branch key list ordered by sortColumn as the accessor applies it.
    /// </summary>
    public DataTable GetMasterKeyData(string sortColumn)
    {
        IDEMasterDetailDALExtended dalInstance = null;
        try
        {
            dalInstance = CreateDALInstance();
            return dalInstance.GetMasterKeyData(sortColumn);
        }
        catch
        {
            throw;
        }
        finally
        {
            dalInstance = null;
        }
    }


    /// <summary>
    /// Loads one branch row by its ID.
    /// </summary>
    public DataRow GetMasterRow(object organizationBranchID)
    {
        IDEMasterDetailDALExtended dalInstance = null;            
        try
        {
            dalInstance = CreateDALInstance();
            return dalInstance.GetMasterRow(organizationBranchID);
        }
        catch
        {
            throw;
        }
        finally
        {
            dalInstance = null;
        }
    }

    /// <summary>
    /// The first call asks the accessor for a blank row with GetMasterRow(null) and caches it.
    /// Later calls create a fresh row with NewRow() on that row's table without calling the
    /// accessor again. These rows are not added to the table's Rows.
    /// </summary>
    public DataRow GetMasterRow()
    {
        IDEMasterDetailDALExtended dalInstance = null;
        DataTable tblOrgBranch = null;

        try
        {
            if (OrganizationBranchNewRow == null)
            {
                dalInstance = CreateDALInstance();
                OrganizationBranchNewRow = dalInstance.GetMasterRow(null);
            }
            else
            {
                tblOrgBranch = OrganizationBranchNewRow.Table;
                OrganizationBranchNewRow = tblOrgBranch.NewRow();
            }
            return OrganizationBranchNewRow;
        }
        catch
        {
            throw;
        }
        finally
        {
            dalInstance = null;
        }
    }
    
    /// <summary>
    /// Loads the branch detail set for one ID; the overload below passes null.
    /// </summary>
    public DataSet GetDetailData(object organizationBranchID)
    {
        IDEMasterDetailDALExtended dalInstance = null;
        try
        {
            dalInstance = CreateDALInstance();
            return dalInstance.GetDetailData(organizationBranchID);
        }
        catch
        {
            throw;
        }
        finally
        {
            dalInstance = null;
        }
    }
    
    public DataSet GetDetailData()
    {
        IDEMasterDetailDALExtended dalInstance = null;
        try
        {
            dalInstance = CreateDALInstance();
            return dalInstance.GetDetailData(null);
        }
        catch
        {
            throw;
        }
        finally
        {
            dalInstance = null;
        }
    }
    
    /// <summary>
    /// Validation comes first. Only if ValidateMasterDetail returns without throwing is the row
    /// saved with its contact data, and the accessor's boolean is returned.
    /// </summary>
    public bool SaveMasterDetail(DataRow organizationBranchRow, DataSet organizationBranchContactData)
    {
        IDEMasterDetailDALExtended dalInstance = null;
        try
        {
            dalInstance = CreateDALInstance();
            dalInstance.ValidateMasterDetail(organizationBranchRow);
            return dalInstance.SaveMasterDetail(organizationBranchRow, organizationBranchContactData);
        }
        catch
        {
            throw;
        }
        finally
        {
            dalInstance = null;
        }
    }
    

    /// <summary>
    /// Deletes the branch with the given ID through a fresh accessor.
    /// </summary>
    public bool DeleteMasterDetail(object organizationBranchID)
    {
        IDEMasterDetailDALExtended dalInstance = null;
        try
        {
            dalInstance = CreateDALInstance();
            return dalInstance.DeleteMasterDetail(organizationBranchID);
        }
        catch
        {
            throw;
        }
        finally
        {
            dalInstance = null;
        }
    }


    /// <summary>
    /// Builds a new factory on every call and requests the extended accessor bound to
    /// OrganizationBranch.
    /// </summary>
    private IDEMasterDetailDALExtended CreateDALInstance()
    {
        IDEMasterDetailDALExtended dalInstance = null;
        DEMasterDetailDALFactory dalFactory = null;
        
        try
        {
            dalFactory = new DEMasterDetailDALFactory(dataLibrary);
            if (dalInstance == null)
                dalInstance = dalFactory.GetDEMasterDetailDALExtended(DEMasterDetails.OrganizationBranch);
        }
        catch
        {
            throw;
        }
        return dalInstance;
    }
  }
}
