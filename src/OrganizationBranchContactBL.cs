/*
 * Business logic for B2B organization branch contacts, backed by the extended master-detail
 * accessor for DEMasterDetails.B2BOrganizationBranch. The object-taking GetMasterRow and
 * GetDetailData cast their argument to ProcessParameters and store it in a field before passing it
 * on. Any other type throws InvalidCastException before an accessor is created. SaveMasterDetail
 * validates the row before saving, and the parameterless GetMasterRow caches a blank row as the
 * other classes do.
 */
using System.Data;
using Bralerio.Shared.DataAccess;
using Bralerio.AppServices.DataAccess.IDAL.VMGold;
using Bralerio.AppServices.DataAccess.DALFactory.VMGold;
using Bralerio.Shared.VMGold;
using Bralerio.Shared.Report;

namespace Bralerio.AppServices.BusinessLogic.VMGold
{
  public class OrganizationBranchContactBL
  {
    /// <summary>
    /// Blank row from the first parameterless GetMasterRow call; later new rows are created from
    /// its table.
    /// </summary>
    DataRow OrganizationBranchNewRow = null;
    DataLib dataLibrary = null;
    /// <summary>
    /// Holds the ProcessParameters from the most recent GetMasterRow(object) or
    /// GetDetailData(object) call; each such call overwrites it.
    /// </summary>
    ProcessParameters param = null;

    public OrganizationBranchContactBL(DataLib dataLib)
    {
      dataLibrary = dataLib;
    }

    /// <summary>
    /// Returns the key list ordered by sortColumn as the accessor applies it.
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
    
    public DataRow GetMasterRow(object parameters)
    {
        IDEMasterDetailDALExtended dalInstance = null;            
        try
        {
            // The argument must be ProcessParameters or null; a null casts to null and is passed
            // on as is.
            param = (ProcessParameters)parameters;
            dalInstance = CreateDALInstance();
            return dalInstance.GetMasterRow(param);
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
    /// The first call gets a blank row from GetMasterRow(null) and caches it. Later calls return
    /// NewRow() from the cached row's table, so each caller gets a separate row without calling the
    /// accessor again.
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
    
    public DataSet GetDetailData(object parameters)
    {
        IDEMasterDetailDALExtended dalInstance = null;
        try
        {
            // Same cast rule as GetMasterRow(object); the cast value is both stored and passed to
            // the accessor.
            param = (ProcessParameters)parameters;
            dalInstance = CreateDALInstance();
            return dalInstance.GetDetailData(param);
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
    /// Gets the detail set with no parameters by passing null to the accessor.
    /// </summary>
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
    /// ValidateMasterDetail runs on the contact row first; if it throws, the row and its telephone
    /// data are not saved.
    /// </summary>
    public bool SaveMasterDetail(DataRow organizationBranchContactRow, DataSet organizationBranchContactTelephoneData)
    {
        IDEMasterDetailDALExtended dalInstance = null;
        try
        {
            dalInstance = CreateDALInstance();
            dalInstance.ValidateMasterDetail(organizationBranchContactRow);
            return dalInstance.SaveMasterDetail(organizationBranchContactRow, organizationBranchContactTelephoneData);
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
    /// Unlike the read methods, the delete key is passed through without a ProcessParameters cast.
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
    /// Creates a new factory each time and requests the extended accessor bound to
    /// B2BOrganizationBranch.
    /// </summary>
    private IDEMasterDetailDALExtended CreateDALInstance()
    {
        IDEMasterDetailDALExtended dalInstance = null;
        DEMasterDetailDALFactory dalFactory = null;
        
        try
        {
            dalFactory = new DEMasterDetailDALFactory(dataLibrary);
            if (dalInstance == null)
                dalInstance = dalFactory.GetDEMasterDetailDALExtended(DEMasterDetails.B2BOrganizationBranch);
        }
        catch
        {
            throw;
        }
        return dalInstance;
    }
  }
}
