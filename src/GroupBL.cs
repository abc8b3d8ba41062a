/*
 * Business logic for group records, passing each request to a master-detail data accessor for
 * DEMasterDetails.GroupMembers. Every public method gets a new accessor from CreateDALInstance,
 * forwards its argument unchanged and returns the accessor's result. The only state kept between
 * calls is the DataLib given to the constructor and the blank row cached by the parameterless
 * GetMasterRow. Each catch block uses a bare throw, so a data-access exception reaches the caller
 * with its original stack trace.
 */
using System.Data;
using Bralerio.Shared.DataAccess;
using Bralerio.AppServices.DataAccess.IDAL.VMGold;
using Bralerio.AppServices.DataAccess.DALFactory.VMGold;
using Bralerio.Shared.VMGold;

namespace Bralerio.AppServices.BusinessLogic.VMGold
{
    public class GroupBL
  {
    /// <summary>
    /// Blank row from the first parameterless GetMasterRow call; after that, its Table supplies the
    /// schema for each later new row.
    /// </summary>
    DataRow groupNewRow = null;
    /// <summary>
    /// Set once by the constructor and handed to every factory built in CreateDALInstance, so all
    /// accessors from this instance share it.
    /// </summary>
    DataLib dataLibrary = null;

    public GroupBL(DataLib dataLib)
    {
      dataLibrary = dataLib;
    }

    /// <summary>
    /// Gets the group key list from the accessor; sortColumn is passed through as given.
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
    /// Loads one existing group row by its ID through a fresh accessor.
    /// </summary>
    public DataRow GetMasterRow(object groupID)
    {
        IDEMasterDetailDALExtended dalInstance = null;            
        try
        {
            dalInstance = CreateDALInstance();
            return dalInstance.GetMasterRow(groupID);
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
    /// Returns a new, unsaved group row. On the first call the accessor supplies the row through
    /// GetMasterRow(null), and the row is cached. Later calls use NewRow() on that row's table, so
    /// each caller gets a separate row with the same columns and the accessor is not called again.
    /// NewRow does not add the row to the table's Rows collection.
    /// </summary>
    public DataRow GetMasterRow()
    {
        DataTable tblGroup = null;
        IDEMasterDetailDALExtended dalInstance = null;

        try
        {
            if (groupNewRow == null)
            {
                dalInstance = CreateDALInstance();
                groupNewRow = dalInstance.GetMasterRow(null);
            }
            else
            {
                tblGroup = groupNewRow.Table;
                groupNewRow = tblGroup.NewRow();
            }
            return groupNewRow;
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
    /// Loads the detail set for one group ID; the parameterless overload below passes null instead.
    /// </summary>
    public DataSet GetDetailData(object groupID)
    {
        IDEMasterDetailDALExtended dalInstance = null;
        try
        {
            dalInstance = CreateDALInstance();
            return dalInstance.GetDetailData(groupID);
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
    /// Saves the master row and its detail set in one accessor call. No ValidateMasterDetail step
    /// runs first, and the accessor's boolean is returned as is.
    /// </summary>
    public bool SaveMasterDetail(DataRow groupRow, DataSet branchContactData)
    {
        IDEMasterDetailDALExtended dalInstance = null;
        try
        {
            dalInstance = CreateDALInstance();
            return dalInstance.SaveMasterDetail(groupRow, branchContactData);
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
        
    public bool DeleteMasterDetail(object groupID)
    {
        IDEMasterDetailDALExtended dalInstance = null;
        try
        {
            dalInstance = CreateDALInstance();
            return dalInstance.DeleteMasterDetail(groupID);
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

    #region View

    /// <summary>
    /// Returns lookup view data for the given filter parameters through a fresh accessor.
    /// </summary>
    public DataSet GetLookUpViewData(Shared.DBParameters parameters)
    {
        IDEMasterDetailDALExtended dalInstance = null;
        try
        {
            dalInstance = this.CreateDALInstance();
            return dalInstance.GetLookUpViewData(parameters);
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

    #endregion

    /// <summary>
    /// Builds a new factory on every call and asks it for the extended accessor bound to
    /// GroupMembers, so no accessor object is reused between methods.
    /// </summary>
    private IDEMasterDetailDALExtended CreateDALInstance()
    {
        IDEMasterDetailDALExtended dalInstance = null;
        DEMasterDetailDALFactory dalFactory = null;

        try
        {
            dalFactory = new DEMasterDetailDALFactory(dataLibrary);
            if (dalInstance == null)
                dalInstance = dalFactory.GetDEMasterDetailDALExtended(DEMasterDetails.GroupMembers);
        }
        catch
        {
            throw;
        }
        return dalInstance;
    }
  }
}
