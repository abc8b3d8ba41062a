/*
 * Business logic for relationship managers, backed by a master-detail accessor for
 * DEMasterDetails.RelationshipManager. This class uses the plain IDEMasterDetailDAL from
 * GetDEMasterDetailDAL rather than the extended interface, and it has no lookup-view method. Each
 * public method gets a fresh accessor and returns its result. SaveMasterDetail validates the row
 * before saving. The parameterless GetMasterRow caches a blank row and builds later new rows from
 * its table.
 */
using System.Data;
using Bralerio.Shared.DataAccess;
using Bralerio.AppServices.DataAccess.IDAL.VMGold;
using Bralerio.AppServices.DataAccess.DALFactory.VMGold;

using Bralerio.Shared.VMGold;

namespace Bralerio.AppServices.BusinessLogic.VMGold
{
  public class RelationshipManagerBL
  {
    /// <summary>
    /// Blank row cached by the first parameterless GetMasterRow call; its Table supplies the schema
    /// afterwards.
    /// </summary>
    DataRow relationshipManagerNewRow = null;
    /// <summary>
    /// Set by the constructor and given to every factory created in CreateDALInstance.
    /// </summary>
    DataLib dataLibrary = null;

    public RelationshipManagerBL(DataLib dataLib)
    {
      dataLibrary = dataLib;
    }

    /// <summary>
    /// Returns the relationship manager key list ordered by sortColumn as the accessor applies it.
    /// </summary>
    public DataTable GetMasterKeyData(string sortColumn)
    {
        IDEMasterDetailDAL dalInstance = null;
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
    /// Loads one relationship manager row by its ID.
    /// </summary>
    public DataRow GetMasterRow(object relationshipManagerID)
    {
        IDEMasterDetailDAL dalInstance = null;            
        try
        {
            dalInstance = CreateDALInstance();
            return dalInstance.GetMasterRow(relationshipManagerID);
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
    /// The first call asks the accessor for a blank row with GetMasterRow(null). Later calls return
    /// NewRow() from that row's table, giving each caller a distinct row that is not added to Rows.
    /// </summary>
    public DataRow GetMasterRow()
    {
        DataTable tblReltionshipManager = null;
        IDEMasterDetailDAL dalInstance = null;

        try
        {
            if (relationshipManagerNewRow == null)
            {
                dalInstance = CreateDALInstance();
                relationshipManagerNewRow = dalInstance.GetMasterRow(null);
            }
            else
            {
                tblReltionshipManager = relationshipManagerNewRow.Table;
                relationshipManagerNewRow = tblReltionshipManager.NewRow();
            }
            return relationshipManagerNewRow;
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
    /// Loads the detail set for one relationship manager ID; the overload below passes null.
    /// </summary>
    public DataSet GetDetailData(object relationshipManagerID)
    {
        IDEMasterDetailDAL dalInstance = null;
        try
        {
            dalInstance = CreateDALInstance();
            return dalInstance.GetDetailData(relationshipManagerID);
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
        IDEMasterDetailDAL dalInstance = null;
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
    /// ValidateMasterDetail must return without throwing before the row and its detail set are
    /// saved; the accessor's boolean is returned.
    /// </summary>
    public bool SaveMasterDetail(DataRow relationshipManagerRow, DataSet relationshipManagerData)
    {
        IDEMasterDetailDAL dalInstance = null;
        try
        {
            dalInstance = CreateDALInstance();
            dalInstance.ValidateMasterDetail(relationshipManagerRow);
            return dalInstance.SaveMasterDetail(relationshipManagerRow, relationshipManagerData);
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
    /// Deletes the relationship manager with the given ID through a fresh accessor.
    /// </summary>
    public bool DeleteMasterDetail(object relationshipManagerID)
    {
        IDEMasterDetailDAL dalInstance = null;
        try
        {
            dalInstance = CreateDALInstance();
            return dalInstance.DeleteMasterDetail(relationshipManagerID);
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
    /// Builds a new factory on each call and asks it for the plain, non-extended accessor bound to
    /// RelationshipManager.
    /// </summary>
    private IDEMasterDetailDAL CreateDALInstance()
    {
        IDEMasterDetailDAL dalInstance = null;
        DEMasterDetailDALFactory dalFactory = null;
        
        try
        {
            dalFactory = new DEMasterDetailDALFactory(dataLibrary);
            if (dalInstance == null)
                dalInstance = dalFactory.GetDEMasterDetailDAL(DEMasterDetails.RelationshipManager);
        }
        catch
        {
            throw;
        }
        return dalInstance;
    }
  }
}
