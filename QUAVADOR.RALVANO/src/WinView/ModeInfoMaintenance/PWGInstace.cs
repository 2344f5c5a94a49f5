/*
 * Builds the property-grid rows for a building-model equipment or space object and supplies the
 * callbacks those rows run when they are clicked or edited. GetItems starts from the object's own
 * SetFixedProperty rows. It then appends one string row per property definition found for the
 * object's class code, and adds a run-parameter row for MEquipment. SetFixedProperty builds the
 * identity, ledger, insurance, photo and document rows, and attaches the handler methods below as
 * ExtendClickAction or ItemClickAction. Most dialog handlers write back through UpdateWPG only
 * when the dialog returns true. Rows share state through their Value: the contract handlers read
 * the supplier or insurer row's Value before they will open.
 */
using Newtonsoft.Json.Linq;
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.Extension;
using QUAVADOR.RALVANO.JsonConvert;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RALVANO.WinView.ModeInfoMaintenance;
using QUAVADOR.RALVANO.WinView.ModeInfoMaintenance.EquipAttachment;
using QUAVADOR.RALVANO.WinView.ModeInfoMaintenance.ImageMainten;
using QUAVADOR.RALVANO.WinView.ModeInfoMaintenance.ImageMaintenance;
using QUAVADOR.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using CEFSharpWpf;
using WPG.Data;
using WPG.UserControls;
using MessageShowBase = QUAVADOR.DotNetUtils.Others.MessageShowBase;
using StringExt = QUAVADOR.DotNetUtils.StringExt;

namespace QUAVADOR.RALVANO.WinView.ModeInfoMaintenance
{
    public class PWGInstace
    {
        public static CompositeItem GetItems(MRevitEquipBase equipment)
        {
            // Rows built from definitions are appended after whatever this call returns, so in
            // Items the fixed rows come first.
            var collection = equipment.SetFixedProperty();

            var classCode = equipment.EquipClassCode;

            // The definition table is keyed by the equipment class code, and its
            // PropertyDefineItems drive every row that the loop adds.
            var item = PEPCodeConvert.GetPropertyDefineTb(classCode);


            foreach (var pdItem in item.PropertyDefineItems)
            {
                if (equipment is MISpace)
                {
                    // For spaces, these five code names are skipped and every other definition
                    // becomes a row, with no classification filter applied.
                    var roomPropertyCodeNames = new List<string>()
                    {
                        "RoomID",
                        "RoomName",
                        "RoomLocalID",
                        "RoomLocalName",
                        "BIMID"
                    };


                    if (roomPropertyCodeNames.Contains(pdItem.CodeName))
                    {
                        continue;
                    }


                    var c0 = GetEquipProperty(equipment, pdItem);

                    collection.Items.Add(c0);
                }
                else
                {
                    // For non-space objects a definition is dropped only when both conditions
                    // hold. Example: Classification "2" with SubCategory "现场&安装" (site &
                    // installation) is kept, Classification "2" with any other sub-category is
                    // skipped, and Classification "1" is always kept.
                    if (pdItem.SubCategory != "现场&安装" && pdItem.Classification == "2")
                    {
                        continue;
                    }

                    var c0 = GetEquipProperty(equipment, pdItem);




                    collection.Items.Add(c0);
                }
            }


            // Only MEquipment gets the run-parameter row, and it is added last, after all
            // definition rows.
            if (equipment is MEquipment)
            {
                var c1 = GetRunParam(equipment);

                collection.Items.Add(c1);
            }



            return collection;
        }


        /// <summary>
        /// Turns one definition into an editable row owned by the equipment. The category is merged
        /// from Category and SubCategory, and the name comes straight from the definition.
        /// </summary>
        private static Property GetEquipProperty(MRevitEquipBase equipment, PropertyDefineItem pdItem)
        {

            var c = new Property(equipment);

            c.Category = GetCategoryName(pdItem);


            c.Name = pdItem.Name;

            // Every definition row is typed as string, whatever the definition describes.
            c.PropertyType = typeof(string);
            // Keeping the definition on the row lets PropertyChangeAction recover CodeName when
            // the value changes.
            c.Define = pdItem;

            return c;

        }

        /// <summary>
        /// The row is read-only and shows fixed text, so it can only be changed through its popup
        /// click.
        /// </summary>
        private static Property GetRunParam(MRevitEquipBase equipment)
        {
            var c1 = new Property(equipment);

            c1.Category = "运行参数配置";
            c1.Name = "运行参数";
            c1.PropertyType = typeof(UcPopups);
            c1.IsReadOnly = true;
            c1.Value = "显示对应的数据源名称";
            c1.ExtendClickAction = WinConfigRunParamClick;
            return c1;
        }


        private static void WinConfigRunParamClick(object property, object instance)
        {
            // The instance is cast with as, so the dialog receives null when the instance is not
            // an MEquipment.
            var win = new WinConfigRunParam(instance as MEquipment);

            // ShowDialog returns a nullable bool, and only an explicit true writes the dialog's
            // result into the row. False or null leaves the row as it was.
            var flag = win.ShowDialog();
            if (flag == true)
            {
                win.UpdateWPG(property);
            }
        }


        /// <summary>
        /// Parses a JSON array of objects with "code" and "name" into a code-to-name map and builds
        /// an enum type from it. Example: [{"code":1,"name":"A"},{"code":2,"name":"B"}] gives
        /// {1:"A",2:"B"}.
        /// </summary>
        public static Type GenerateEnum(string name, string json)
        {
            try
            {
                var items = JArray.Parse(json);

                var rst = new Dictionary<int, string>();

                foreach (JObject jObject in items)
                {
                    var code = jObject["code"].ToInt();

                    var nameEnum = (string)jObject["name"];

                    // Dictionary.Add throws on a repeated code, so duplicate codes fall through to
                    // the string fallback below.
                    rst.Add(code, nameEnum);
                }

                var type = EnumExtends.CreateEnum(name, rst);

                return type;
            }
            catch (Exception)
            {

            }


            // Any failure returns typeof(string). Failures include invalid JSON, an array element
            // that is not an object (the foreach cast throws) and a duplicate code.
            return typeof(string);
        }

        /// <summary>
        /// Writes an edited row back to the model by definition code name. It returns silently
        /// unless the instance, the row and the row's Define all have the expected types, so rows
        /// whose Define is null are ignored.
        /// </summary>
        public static void PropertyChangeAction(object val, object inst)
        {
            if (!(inst is MRevitEquipBase m))
            {
                return;
            }

            if (!(val is Property p))
            {
                return;
            }

            if (!(p.Define is PropertyDefineItem pDefine))
            {
                return;
            }

            // p.Value must be non-null here because ToString is called on it directly.
            m.UpdateSingleProperty(pDefine.CodeName, p.Value.ToString());

        }

        public static void ExtendClickRefrushAction(object val, object inst)
        {
            // Both arguments are ignored; any click just triggers a refresh.
            IdlingEditInstance.RefrushInstance();
        }

        /// <summary>
        /// Returns the control-relation check for the equipment's Id and the new value as a string.
        /// Any instance that is not MRevitEquipBase yields false.
        /// </summary>
        public static bool PropertyUpdateCotrolRelationGriph(object val, object inst, object value)
        {
            if (inst is MRevitEquipBase m)
            {
                return Calc.ControlRelationCalc.Clac(m.Id, value.ToString());
            }


            return false;
        }


        /// <summary>
        /// Example: Category "台账信息" and SubCategory "设备厂家" give "台账信息-设备厂家". If either part is null
        /// or empty, Category is returned unchanged, which may itself be null or empty.
        /// </summary>
        private static string GetCategoryName(PropertyDefineItem item)
        {
            var category = item.Category;

            var subCategory = item.SubCategory;
            if (category.IsNotNullEmpty() && subCategory.IsNotNullEmpty())
            {
                category = $"{category}-{subCategory}";
            }

            return category;
        }

        public static void WinMatchFMClick(object property, object instance)
        {
            var win = new WinMatchFM(instance as MRevitEquipBase);
            // The dialog result is read but nothing is written back, so the row is not updated
            // from this handler.
            var flag = win.ShowDialog();
            if (flag == true)
            {
            }
        }


        public static void WinQRCodeItemClick(object property, object instance)
        {
            if (!(instance is MRevitEquipBase m))
            {
                return;
            }

            // The QR code is looked up by the object's FMID, the linked asset id.
            H5PageExtend.ShowQRCode(m.FMID);
        }

        public static void WinPointQRCodeItemClick(object property, object instance)
        {
            if (!(instance is MRevitEquipBase m))
            {
                return;
            }

            // Same guard as the item QR handler, but it shows the point QR code for the FMID.
            H5PageExtend.ShowPointQRCode(m.FMID);
        }

        public static void WinSelectManufacturerClick(object property, object instance)
        {
            var win = new WinManufacturer(instance as MEquipment);

            var flag = win.ShowDialog();
            if (flag == true)
            {
                win.UpdateWPG(property);
            }


        }

        public static void WinSelectSupplyClick(object property, object instance)
        {
            var win = new WinSupply(instance as MEquipment);

            var flag = win.ShowDialog();
            if (flag == true)
            {
                win.UpdateWPG(property);
            }


        }

        /// <summary>
        /// Opens the supplier contract dialog only after a supplier has been chosen. The supplier
        /// row is found by its display name "供应商" in the equipment's CompositeItem.
        /// </summary>
        public static void WinSupplyContractInfoClick(object property, object instance)
        {
            var m = instance as MEquipment;

            // The lambda casts every item to Property, so every item in CompositeItem must be a
            // Property or this throws.
            var sourceItem = m.CompositeItem.Items.FirstOrDefault(t => ((Property)t).Name == "供应商");

            // A missing row, a null value or WinSupply's empty display text all count as "no
            // supplier". Any of them shows a prompt asking the user to choose a supplier first.
            if (!(sourceItem is Property p) || p.Value == null || p.Value.ToString() == WinSupply.NullDisplay)
            {
                MessageShowBase.Infomation("请先选择供应商");
                return;
            }


            var win = new WinSupplyContractInfo(m);

            var flag = win.ShowDialog();

            if (flag == true)
            {
                win.UpdateWPG(property);
            }

        }

        public static void WinMaintenanceDealerClick(object property, object instance)
        {
            var win = new WinMaintenanceDealer(instance as MEquipment);

            var flag = win.ShowDialog();
            if (flag == true)
            {
                win.UpdateWPG(property);
            }


        }

        public static void WinInsuerClick(object property, object instance)
        {
            var win = new WinInsuer(instance as MEquipment);

            var flag = win.ShowDialog();
            if (flag == true)
            {
                win.UpdateWPG(property);
            }

        }

        /// <summary>
        /// Insurer counterpart of the supplier contract handler, keyed on the "保险公司" row and
        /// WinInsuer.NullDisplay. Unlike the supplier version, it guards the instance type first.
        /// </summary>
        public static void WinInsuerContractInfoClick(object property, object instance)
        {
            if (!(instance is MEquipment m))
            {
                return;
            }

            var sourceItem = m.CompositeItem.Items.FirstOrDefault(t => ((Property)t).Name == "保险公司");

            if (!(sourceItem is Property p) || p.Value == null || p.Value.ToString() == WinInsuer.NullDisplay)
            {
                MessageShowBase.Infomation("请先选择保险公司");
                return;
            }

            var win = new WinInsuerContractInfo(m);

            var flag = win.ShowDialog();

            if (flag == true)
            {
                win.UpdateWPG(property);
            }
        }

        /// <summary>
        /// Attached as the policy row's ItemClickAction, so clicking the row's text downloads the
        /// policy. The row's extend button opens the dialog instead.
        /// </summary>
        public static void WinInsuerContractLoadClick(object property, object instance)
        {
            if (!(instance is MEquipment m))
            {
                return;
            }

            WinInsuerContractInfo.DownLoadPolicy(m);
        }


        public static void WinPicManageClick(object property, object instance)
        {
            var win = new WinManagePic(instance as MRevitEquipBase);


            // The dialog result is ignored here, so the row is refreshed through UpdateWPG after
            // every close.
            win.ShowDialog();


            win.UpdateWPG(property);

        }

        /// <summary>
        /// Uploads a local picture as the nameplate photo. The row's Value must hold the picked
        /// file path as a string, otherwise nothing happens.
        /// </summary>
        public static void WinNameplateExtendClick(object property, object instance)
        {
            if (!(instance is MRevitEquipBase m))
            {
                return;
            }

            if (!(property is Property p))
            {
                return;
            }

            if (!(p.Value is string oldPicPath))
            {
                return;
            }



            var arys = m.CloudInfos.GetAttachmentsItems("Nameplate");

            // Only the first nameplate attachment is used. If one exists, the new file is uploaded
            // against it rather than added as another item.
            var item = arys.FirstOrDefault();

            if (item == null)
            {
                // The new name is a 16-digit yyMMddHHmmssffff timestamp plus the source file's
                // extension, for example ".jpg".
                var fileName = DateTime.Now.ToString("yyMMddHHmmssffff") + Path.GetExtension(oldPicPath);

                item = new MServiceImageModify(fileName, "铭牌照片", ServiceImageType.image);

                arys.Add(item);



                // The attachment list is saved back only when a new item was added, and this
                // happens before the upload.
                ServiceImageOperate.UpdateAttachmentValue(m, arys.ToList(), "Nameplate");
            }


            ServiceImageOperate.UploadAttachment(item, oldPicPath);

            // After upload the row shows display text in place of the path, so Value no longer
            // holds a file path.
            p.Value = "点击查看名片照片";

        }

        public static void WinNameplateItemClick(object property, object instance)
        {
            if (!(instance is MRevitEquipBase m))
            {
                return;
            }

            var arys = m.CloudInfos.GetAttachmentsItems("Nameplate");

            var item = arys.FirstOrDefault();
            // Nothing happens when the object has no nameplate attachment.
            if (item != null)
            {
                H5PageExtend.ShowImage(item);
            }

        }

        public static void WinServiceDrawingManageClick(object property, object instance)
        {
            if (!(instance is MRevitEquipBase equip))
            {
                return;
            }

            // Opens the drawings manager over the "Drawing" attachments, with each one wrapped as
            // MServiceDrawing and bound to the equipment.
            var win = new WinManageAttachment(equip) { Title = "设备图纸" };

            var vm = new VmServiceDrawing()
            {
                MRevitEquip = equip
            };

            var arys = equip.CloudInfos.GetAttachmentsItems("Drawing");

            vm.ServiceImages = new ObservableCollection<MServiceAttachment>(arys.Select(t => new MServiceDrawing(t)
            {
                MRevitEquip = equip
            }));

            ((FrameworkElement)win).DataContext = vm;
            win.ShowDialog();

            if (property is Property p)
            {
                // The count is read from the view model after the modal closes, so files added or
                // removed in the dialog are reflected. Example: 3 items give "共3个文件" (3 files in
                // total).
                p.Value = $"共{vm.ServiceImages.Count}个文件";
            }
        }


        public static void WinDeviceDocumentManageClick(object property, object instance)
        {
            if (!(instance is MRevitEquipBase equip))
            {
                return;
            }

            // Same flow as the drawings handler, but over "Archive" attachments wrapped as
            // DeviceDocument.
            var win = new WinManageAttachment(equip) { Title = "设备文档" };

            var vm = new VmDeviceDocument()
            {
                MRevitEquip = equip
            };

            var arys = equip.CloudInfos.GetAttachmentsItems("Archive");

            vm.ServiceImages = new ObservableCollection<MServiceAttachment>(arys.Select(t => new DeviceDocument(t)
            {
                MRevitEquip = equip
            }));

            ((FrameworkElement)win).DataContext = vm;
            win.ShowDialog();

            if (property is Property p)
            {
                p.Value = $"共{vm.ServiceImages.Count}个文件";
            }
        }


        /// <summary>
        /// 所在元空间
        /// </summary>
        /// <param name="property"></param>
        /// <param name="instance"></param>
        public static void WinISpaceItemClick(object property, object instance)
        {
            if (!(instance is MRevitEquipBase m))
            {
                return;
            }

            try
            {
                // The URL carries the current project's id and password plus the space id. When
                // MSpace is null, FmId is left empty.
                string url =
                    $"{RALVANOConst.Html5DetailLocalHost}details?perjectId={RALVANOControl.ProjectCur.Id}&secret={RALVANOControl.ProjectCur.Password}&FmId={m.MSpace?.Id}&type=0&code={"space"}";
                // The browser window is a shared instance and is resized to 1233 by 902 on every
                // open.
                var win = WinBrowser.Instance;

                win.Width = 1233;
                win.Height = 902;
                win.Show(url, "");
            }
            catch (Exception e)
            {
                // Any failure building the URL or showing the page is reported through
                // MessageShowBase rather than thrown.
                MessageShowBase.Show(e);
            }

        }


        /// <summary>
        /// 初始增加下拉行value
        /// </summary>
        /// <param name="equipment"></param>
        public static void InitValues(MRevitEquipBase equipment)
        {

            // Each selector row is looked up by its display name, and rows that are not found are
            // skipped. Found rows get their Value from the matching window's GetValueDisplay,
            // which replaces the placeholder texts set in SetFixedProperty.
            var supplyProp = equipment.GetProperty("供应商");
            if (supplyProp != null)
            {
                supplyProp.Value = WinSupply.GetValueDisplay(equipment);
            }


            var repairdealerProp = equipment.GetProperty("维修商");
            if (repairdealerProp != null)
            {
                repairdealerProp.Value = WinMaintenanceDealer.GetValueDisplay(equipment);
            }


            var insuerProp = equipment.GetProperty("保险公司");
            if (insuerProp != null)
            {
                insuerProp.Value = WinInsuer.GetValueDisplay(equipment);
            }


            var manuProp = equipment.GetProperty("厂家");

            if (manuProp != null)
            {
                manuProp.Value = WinManufacturer.GetValueDisplay(equipment);
            }


            // "合同编号" (contract number) is the supplier contract row, filled from the supplier
            // contract window.
            var contractSupplyProp = equipment.GetProperty("合同编号");

            if (contractSupplyProp != null)
            {
                contractSupplyProp.Value = WinSupplyContractInfo.GetValueDisplay(equipment);
            }

            // "保单号" (policy number) is the insurance policy row, filled from the insurance
            // contract window.
            var contractInsuerProp = equipment.GetProperty("保单号");

            if (contractInsuerProp != null)
            {
                contractInsuerProp.Value = WinInsuerContractInfo.GetValueDisplay(equipment);
            }

        }


        /// <summary>
        /// 固定的属性信息
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        public static CompositeItem SetFixedProperty(MRevitEquipBase mode)

        {
            // Rows are shown in insertion order and grouped by their Category strings. Define is
            // picked from the class's definitions by CodeName, and FirstOrDefault leaves Define
            // null when a code name is absent.
            var collection = new PropertyCollection();




            var classCode = mode.EquipClassCode;

            var item = PEPCodeConvert.GetPropertyDefineTb(classCode);



            var propBIMID = new Property(mode);
            propBIMID.Category = "编码及关系";
            propBIMID.Name = "模型ID";
            propBIMID.PropertyType = typeof(string);
            propBIMID.IsReadOnly = true;
            // The model-id row is read-only and takes its definition from the "BIMID" entry.
            propBIMID.Define =
                item.PropertyDefineItems.FirstOrDefault(t => t.CodeName == "BIMID");
            collection.Items.Add(propBIMID);


            var propEquipID = new Property(mode);
            propEquipID.Category = "编码及关系";
            propEquipID.Name = "设备ID";
            propEquipID.PropertyType = typeof(string);
            propEquipID.IsReadOnly = true;
            propEquipID.Define =
                item.PropertyDefineItems.FirstOrDefault(t => t.CodeName == "EquipID");
            collection.Items.Add(propEquipID);

            var propFM = new Property(mode);
            propFM.Category = "编码及关系";
            propFM.Name = "对应资产";
            propFM.PropertyType = typeof(UcReferenceFM);
            // With no linked asset the row reads "请选择" (please select). Otherwise it shows the
            // FMID, and the button opens the asset matching dialog.
            propFM.Value = (mode.FMID.IsNullOrEmpty() ? "请选择" : mode.FMID);
            propFM.ExtendClickAction = WinMatchFMClick;
            collection.Items.Add(propFM);

            // The QR code row exists only when an asset is linked, so its click handler always has
            // an FMID.
            if (mode.FMID.IsNotNullEmpty())
            {
                var propFMQRCodeImg = new Property(mode);
                propFMQRCodeImg.Category = "编码及关系";
                propFMQRCodeImg.Name = "设备二维码图片";
                propFMQRCodeImg.PropertyType = typeof(UcHyperlink);
                propFMQRCodeImg.ItemClickAction = WinQRCodeItemClick;
                propFMQRCodeImg.Value = (mode.FMID.IsNullOrEmpty() ? null : "点击查看二维码图片");
                collection.Items.Add(propFMQRCodeImg);
            }


            var spaceImage = new Property(mode);

            spaceImage.Category = "编码及关系";

            spaceImage.Name = "所在元空间";
            spaceImage.PropertyType = typeof(UcHyperlink);
            spaceImage.ItemClickAction = WinISpaceItemClick;
            // With no space the hyperlink text is null, but the row is still added and its click
            // handler still runs.
            var spaceV = mode.MSpace?.ToString();


            spaceImage.Value = spaceV;
            collection.Items.Add(spaceImage);





            //台账信息
            var propManufacturer = new Property(mode);
            propManufacturer.Category = "台账信息-设备厂家";
            propManufacturer.Name = "厂家";
            propManufacturer.PropertyType = typeof(UcPopups);
            propManufacturer.IsReadOnly = true;
            // This is placeholder text; InitValues replaces it with the current manufacturer
            // display.
            propManufacturer.Value = "请选择型号";

            propManufacturer.ExtendClickAction = WinSelectManufacturerClick;


            collection.Items.Add(propManufacturer);

            var propProductDate = new Property(mode);
            propProductDate.Category = "台账信息-设备厂家";
            propProductDate.Name = "生产日期";

            // Rows like this one set neither PropertyType nor Value and rely on their Define for
            // editing.
            propProductDate.Define =
                item.PropertyDefineItems.FirstOrDefault(t => t.CodeName == "ProductDate");
            collection.Items.Add(propProductDate);

            var propSerialNum = new Property(mode);
            propSerialNum.Category = "台账信息-设备厂家";
            propSerialNum.Name = "出厂编号";
            propSerialNum.IsReadOnly = false;
            propSerialNum.Define =
                item.PropertyDefineItems.FirstOrDefault(t => t.CodeName == "SerialNum");
            collection.Items.Add(propSerialNum);



            var propSupply = new Property(mode);
            propSupply.Category = "台账信息-供应&购买";
            propSupply.Name = "供应商";
            propSupply.PropertyType = typeof(UcPopups);
            propSupply.IsReadOnly = true;
            propSupply.Value = "请选择供应商";
            propSupply.ExtendClickAction = WinSelectSupplyClick;
            collection.Items.Add(propSupply);


            var propContractNum = new Property(mode);
            propContractNum.Category = "台账信息-供应&购买";
            propContractNum.Name = "合同编号";
            propContractNum.PropertyType = typeof(UcPopups);
            propContractNum.IsReadOnly = true;
            propContractNum.Value = "请维护供应商合同";
            // The click handler finds the supplier row by the name "供应商" set above, so renaming
            // that row breaks the lookup.
            propContractNum.ExtendClickAction = WinSupplyContractInfoClick;


            collection.Items.Add(propContractNum);


            var propAssetID = new Property(mode);
            propAssetID.Category = "台账信息-供应&购买";
            propAssetID.Name = "资产编号";
            propAssetID.IsReadOnly = false;
            propAssetID.Define =
                item.PropertyDefineItems.FirstOrDefault(t => t.CodeName == "AssetID");
            collection.Items.Add(propAssetID);

            var propPrincipal = new Property(mode);
            propPrincipal.Category = "台账信息-运行&维保";
            propPrincipal.Name = "维保负责人";
            propPrincipal.IsReadOnly = false;
            propPrincipal.Define =
                item.PropertyDefineItems.FirstOrDefault(t => t.CodeName == "Principal");

            collection.Items.Add(propPrincipal);



            var propStartDate = new Property(mode);
            propStartDate.Category = "台账信息-运行&维保";
            propStartDate.Name = "投产日期";

            propStartDate.Define =
                item.PropertyDefineItems.FirstOrDefault(t => t.CodeName == "StartDate");
            collection.Items.Add(propStartDate);



            var propWarranty = new Property(mode);
            propWarranty.Category = "台账信息-运行&维保";
            propWarranty.Name = "保修期";
            propWarranty.Define =
                item.PropertyDefineItems.FirstOrDefault(t => t.CodeName == "Warranty");
            collection.Items.Add(propWarranty);

            var propMaintainDeadline = new Property(mode);
            propMaintainDeadline.Category = "台账信息-运行&维保";
            propMaintainDeadline.Name = "维保合同截止日期";

            propMaintainDeadline.Define =
                item.PropertyDefineItems.FirstOrDefault(t => t.CodeName == "MaintainDeadline");
            collection.Items.Add(propMaintainDeadline);

            var propExpectScrapDate = new Property(mode);
            propExpectScrapDate.Category = "台账信息-运行&维保";
            propExpectScrapDate.Name = "预计报废日期";

            propExpectScrapDate.Define =
                item.PropertyDefineItems.FirstOrDefault(t => t.CodeName == "ExpectScrapDate");
            collection.Items.Add(propExpectScrapDate);

            var propMaintainPeriod = new Property(mode);
            propMaintainPeriod.Category = "台账信息-运行&维保";
            propMaintainPeriod.Name = "保养周期";

            propMaintainPeriod.Define =
                item.PropertyDefineItems.FirstOrDefault(t => t.CodeName == "MaintainPeriod");
            collection.Items.Add(propMaintainPeriod);

            var propRepairdealer = new Property(mode);
            propRepairdealer.Category = "台账信息-运行&维保";
            propRepairdealer.Name = "维修商";
            propRepairdealer.PropertyType = typeof(UcPopups);
            propRepairdealer.IsReadOnly = true;
            propRepairdealer.Value = "请选择维修商";
            propRepairdealer.ExtendClickAction = WinMaintenanceDealerClick;
            collection.Items.Add(propRepairdealer);



            //保险信息
            var propInsuer = new Property(mode);
            propInsuer.Category = "台账信息-保险";
            propInsuer.Name = "保险公司";
            propInsuer.PropertyType = typeof(UcPopups);
            propInsuer.IsReadOnly = true;
            propInsuer.Value = "请选择保险公司";
            propInsuer.ExtendClickAction = WinInsuerClick;
            collection.Items.Add(propInsuer);

            var propContractInsuer = new Property(mode);
            propContractInsuer.Category = "台账信息-保险";
            propContractInsuer.Name = "保单号";
            // This row has two callbacks: the extend click maintains the policy and the item click
            // downloads it.
            propContractInsuer.PropertyType = "All_HyperLink";
            propContractInsuer.IsReadOnly = true;
            propContractInsuer.Value = "请维护保单信息";
            // Opening the policy dialog requires the "保险公司" row above to hold a chosen insurer.
            propContractInsuer.ExtendClickAction = WinInsuerContractInfoClick;
            propContractInsuer.ItemClickAction = WinInsuerContractLoadClick;
            collection.Items.Add(propContractInsuer);

            var nameplate = new Property(mode);
            nameplate.Category = "台账信息-照片&文档";
            nameplate.Name = "设备铭牌照片";
            nameplate.PropertyType = typeof(UcPopups_Nameplate);
            nameplate.ExtendClickAction = WinNameplateExtendClick;

            nameplate.ItemClickAction = WinNameplateItemClick;

            // The value is null when there is no nameplate attachment and link text otherwise.
            nameplate.Value = (mode.CloudInfos.GetAttachmentsItems("Nameplate").Count() == 0 ? null : "点击查看铭牌照片");
            collection.Items.Add(nameplate);

            var pic = new Property(mode);
            pic.Category = "台账信息-照片&文档";
            pic.Name = "设备照片";
            pic.PropertyType = typeof(UcReferenceFM);
            pic.ExtendClickAction = WinPicManageClick;

            // The photo count comes from ServirceImages, while the drawing and document counts
            // below come from CloudInfos attachment groups.
            pic.Value = $"共{mode.ServirceImages.Count}个媒体文件";

            collection.Items.Add(pic);



            var picDraw = new Property(mode);
            picDraw.Category = "台账信息-照片&文档";
            picDraw.Name = "设备图纸";
            picDraw.PropertyType = typeof(UcReferenceFM);
            picDraw.ExtendClickAction = WinServiceDrawingManageClick;

            // The "Drawing" group is the same one that WinServiceDrawingManageClick edits and then
            // recounts after its dialog closes.
            var imgCountDrawing = mode.CloudInfos.GetAttachmentsItems("Drawing").Count();

            picDraw.Value = $"共{imgCountDrawing}个文件";

            collection.Items.Add(picDraw);


            var picDoc = new Property(mode);
            picDoc.Category = "台账信息-照片&文档";
            picDoc.Name = "设备文档";
            picDoc.PropertyType = typeof(UcReferenceFM);
            picDoc.ExtendClickAction = WinDeviceDocumentManageClick;

            // The "Archive" group backs the document row, and WinDeviceDocumentManageClick
            // recounts it after its dialog closes.
            var imgCountDoc = mode.CloudInfos.GetAttachmentsItems("Archive").Count();

            picDoc.Value = $"共{imgCountDoc}个文件";

            collection.Items.Add(picDoc);

            return collection;
        }
    }
}
