/*
 * Adds one department per parameter to the shared DepartmentsBuffer. Each record is split on "R,@"
 * into an ID, a name and a branch flag that is true only for "1". The buffer is not cleared here,
 * so a repeated message appends the same departments again.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyneTro.ServerMessages
{
    class HandleDepartmentsRequest : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            foreach (var Parameter in ProcessParameters)
            {
                var Split = Parameter.Split(new string[] { "R,@" }, StringSplitOptions.None);
                SyneTro.Responses.Departement Departement = new SyneTro.Responses.Departement();
                Departement.ID = long.Parse(Split[0]);
                Departement.Name = Split[1];
                Departement.IsBranch = (Split[2] == "1");
                VertexAppManager.Instance.DataBuffer.DepartmentsBuffer.Add(Departement);
            }
        }
    }
}
