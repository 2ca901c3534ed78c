/*
 * Answers the map-coordinates query by copying Longitude and Latitude from a map object in the
 * model into the query. The result code starts as failure and becomes success only once an object
 * implementing IMapInterface is found. With no such object, the query keeps failure and gets no
 * coordinate parameters.
 */
using telrara.Executors;
using telrara.Info;
using telrara.Objects;
using telrara.Properties;
using welravo.BaseClasses;
using welravo.Controls.Dialogs;
using welravo.Maps;
using MementoPattern;
using MementoPattern.Commands;
using System.Collections.Generic;
using System.Windows;
using System.IO.Packaging;
using System.Windows.Controls;
using telrara.Helpers;
using telrara.Buses;
using telrara.Controls.Dialogs.ParallelProgressDialog;
using telrara.Controls.Dialogs;
using telrara.Model;

namespace welravo.Executors
{
    public class CGeoMapExecutor : CExecutor
    {
        public override void initialize()
        {
            base.initialize();
            addOperationCode((int)Info.WelraVoQueryCode.GET_MAP_COORDINATES);
        }

        public override void execute(IQuery query)
        {
            if (query == null)
                return;

            if (query.OperationCode == (int)Info.WelraVoQueryCode.GET_MAP_COORDINATES)
                GetMapCoordinates(query);
        }

        private void GetMapCoordinates(IQuery query)
        {
            IMapInterface mapObject = null;
            query.ResultCode = ResultCode.RESULT_FAILURE;
            List<IObject> list = _model.getAllObjects();
            // The loop stops at the first IMapInterface in the order getAllObjects returns, so any
            // later map objects are ignored.
            foreach (var obj in list)
            {
                if (!(obj is IMapInterface))
                    continue;

                mapObject = obj as IMapInterface;
                break;
            }

            if (mapObject == null)
                return;
            
            // Success is set before the parameters are written, and only on this path.
            query.ResultCode = ResultCode.RESULT_SUCCESS;
            query.setParameter("Longitude", mapObject.Longitude);
            query.setParameter("Latitude", mapObject.Latitude);
        }
    }
}
