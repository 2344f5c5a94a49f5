/*
 * Turns JSON responses from dictionary requests into lists and tree data for drop-downs. It
 * handles region data (province, city and district), climate zones, building function types,
 * equipment families, and the enum sources of building and floor properties. Each request method
 * returns an empty list when its response fails the IsSuccessRequest check. The matching tree
 * methods call their list method again and wrap each level in CMBTreeNodeItem nodes.
 * GetDistrictInfo is the shared step that builds every district record from a JSON object.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.DotNetUtils.WPF.UserControl.ComboboxTreeView;
using QUAVADOR.RALVANO.CmbData;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RALVANO.Tools;

namespace QUAVADOR.RALVANO.JsonConvert
{
    /// <summary>
    /// 下拉框数据源转换
    /// </summary>
    public class CmbDataSourceConvert
    {
        /// <summary>
        /// 地区字典列表
        /// </summary>
        /// <returns></returns>
        [CacheAspect]
        public static List<ProvinceInfo> GeographyDic()
        {
            // Stays empty and is returned as is when the request fails.
            var list = new List<ProvinceInfo>();
            string response = CmbDataSourceRequest.GeographyDic();
            if (!response.IsSuccessRequest()) return list;

            // "Content" must be an object whose values are arrays of objects. Keys other than
            // "normal", "specialDistrict" and "specialCities" are looped over but add nothing.
            JObject json = JObject.Parse(response);
            JObject slice = (JObject)json["Content"];
            foreach (var item in slice)
            {
                // A key is matched against all three branches for every element, so each element
                // of a known key adds exactly one ProvinceInfo.
                foreach (JObject catErr in (JArray)item.Value)
                {
                    //Eg1
                    if (item.Key == "normal")
                    {
                        var info = new ProvinceInfo();
                        info.ProvinceCode = (string)catErr["provinceCode"];
                        info.ProvinceName = (string)catErr["provinceName"];

                        //省会
                        info.Code = (string)catErr["provinceInfo"][0]["code"];
                        info.Name = (string)catErr["provinceInfo"][0]["name"];
                        info.LocalCode = (string)catErr["provinceInfo"][0]["code"];
                        info.LocalName = (string)catErr["provinceInfo"][0]["name"];
                        foreach (JToken innerAr in catErr["cities"])
                        {
                            var innerItem = new CityInfo();
                            innerItem.CityCode = (string)innerAr["cityCode"];
                            innerItem.CityName = (string)innerAr["cityName"];
                            innerItem.Climate = (string)innerAr["climate"];
                            innerItem.DevelopLevel = (string)innerAr["developLevel"];
                            
                            innerItem.Code = (string)innerAr["cityInfo"][0]["code"];
                            innerItem.Name = (string)innerAr["cityInfo"][0]["name"];
                            // The two GetDistrictInfo calls read the same cityInfo[0] object but
                            // give two separate DistrictInfo instances, so changing one does not
                            // affect the other.
                            innerItem.CityInfoI = GetDistrictInfo((JObject)innerAr["cityInfo"][0]);
                            innerItem.CityLocalInfoI = GetDistrictInfo((JObject)innerAr["cityInfo"][0]);
                            info.Cities.Add(innerItem);
                            // Each city's districts come from its own "district" array, which must
                            // hold objects.
                            foreach (JObject l2 in innerAr["district"])
                            {
                                var districtInfo = GetDistrictInfo(l2);
                                innerItem.Districts.Add(districtInfo);
                            }
                        }
                        list.Add(info);
                    }
                    //Eg2
                    if (item.Key == "specialDistrict")
                    {
                        // A special district is flattened into one province, one city and one
                        // district, all built from the same JSON object. For example,
                        // {"code":"X","name":"Y"} gives province X/Y, city X/Y and a district
                        // whose Name falls back to "Y".
                        var info = new ProvinceInfo();
                        info.Code = (string)catErr["code"];
                        info.Name = (string)catErr["name"];
                        var innerItem = new CityInfo();
                        innerItem.Code = (string)catErr["code"];
                        innerItem.Name = (string)catErr["name"];
                        innerItem.Climate = (string)catErr["climate"];
                        innerItem.DevelopLevel = (string)catErr["developLevel"];
                        info.Cities.Add(innerItem);
                        var districtInfo = GetDistrictInfo(catErr);
                        // The same DistrictInfo instance is both the city's CityInfoI and its only
                        // entry in Districts.
                        innerItem.CityInfoI = districtInfo;
                        innerItem.Districts.Add(districtInfo);
                        list.Add(info);
                    }
                    //Eg3
                    if (item.Key == "specialCities")
                    {
                        // A special city serves as its own province: both levels take code and
                        // name from cityInfo[0]. CityLocalInfoI is left unset here.
                        var info = new ProvinceInfo();
                        info.Code = (string)catErr["cityInfo"][0]["code"];
                        info.Name = (string)catErr["cityInfo"][0]["name"];
                        var innerItem = new CityInfo();
                        innerItem.Code = (string)catErr["cityInfo"][0]["code"];
                        innerItem.Name = (string)catErr["cityInfo"][0]["name"];
                        innerItem.Climate = (string)catErr["climate"];
                        innerItem.DevelopLevel = (string)catErr["developLevel"];
                        innerItem.CityInfoI = GetDistrictInfo((JObject)catErr["cityInfo"][0]);
                        info.Cities.Add(innerItem);
                        foreach (JObject l4 in catErr["district"])
                        {
                            var districtInfo = GetDistrictInfo(l4);
                            innerItem.Districts.Add(districtInfo);
                        }
                        list.Add(info);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// 地区-树型数据
        /// </summary>
        /// <returns></returns>
        [CacheAspect]
        public static List<CMBTreeNodeItem<ICMBTreeNodeItem>> GeographyTree()
        {
            // Makes a three-level tree of province, city and district. District nodes are leaves
            // with null children.
            var treeDataSource = new List<CMBTreeNodeItem<ICMBTreeNodeItem>>();
            // Re-runs GeographyDic, so this method depends on that request succeeding. On failure
            // the tree is empty.
            var provinces = GeographyDic();
            foreach (var province in provinces)
            {
                List<CMBTreeNodeItem<ICMBTreeNodeItem>> cityItems = new List<CMBTreeNodeItem<ICMBTreeNodeItem>>();
                foreach (var city in province.Cities)
                {
                    List<CMBTreeNodeItem<ICMBTreeNodeItem>> districtItems = new List<CMBTreeNodeItem<ICMBTreeNodeItem>>();
                    foreach (var district in city.Districts)
                    {
                        districtItems.Add(new CMBTreeNodeItem<ICMBTreeNodeItem>(district, null));
                    }
                    cityItems.Add(new CMBTreeNodeItem<ICMBTreeNodeItem>(city, districtItems));
                }
                treeDataSource.Add(new CMBTreeNodeItem<ICMBTreeNodeItem>(province, cityItems));
            }
            return treeDataSource;
        }

        /// <summary>
        /// Builds one district record from the fields present in the object. The "normal" branch
        /// and the "specialCities" branch also use it for the cityInfo entries of cities.
        /// </summary>
        static DistrictInfo GetDistrictInfo(JObject jObject)
        {
            var districtInfo = new DistrictInfo();
            districtInfo.Altitude = (string)jObject["altitude"];
            districtInfo.Code = (string)jObject["code"];
            districtInfo.DistrictCode = jObject.GetValueEx("districtCode");
            districtInfo.Name = jObject.GetValueEx("districtName");
            // City and special-district objects have "name" rather than "districtName". If
            // districtName yields null or empty, Name falls back to "name".
            if (districtInfo.Name.IsNullOrEmpty()) districtInfo.Name = jObject.GetValueEx("name");
            districtInfo.Latitude = (string)jObject["latitude"];
            districtInfo.Longitude = (string)jObject["longitude"];
            return districtInfo;
        }

        /// <summary>
        /// 气候分区字典列表
        /// </summary>
        /// <returns></returns>
        [CacheAspect]
        public static List<ClimaticRegion> ClimateDic()
        {
            var list = new List<ClimaticRegion>();
            string response = CmbDataSourceRequest.ClimateDic();
            if (!response.IsSuccessRequest()) return list;
            // Unlike the region response, "Content" here is an array. Each element is a zone whose
            // "content" array holds its sub-zones.
            JObject jObject = JObject.Parse(response);
            JArray jArray = (JArray)jObject["Content"];
            foreach (JObject errErItem in jArray)
            {
                var item = new ClimaticRegion();
                item.Name = (string)errErItem["name"];
                item.Code = (string)errErItem["code"];
                // A zone with no "content" member cannot be iterated, so each zone is expected to
                // carry that array.
                foreach (JToken jToken in errErItem["content"])
                {
                    var itemSub = new ClimaticRegionSub();
                    itemSub.Name = (string)jToken["name"];
                    itemSub.Code = (string)jToken["code"];
                    itemSub.Info = (string)jToken["info"];
                    item.ClimaticRegionSubs.Add(itemSub);
                }
                list.Add(item);
            }
            return list;
        }

        /// <summary>
        /// 气候分区-树型数据
        /// </summary>
        /// <returns></returns>
        [CacheAspect]
        public static List<CMBTreeNodeItem<ICMBTreeNodeItem>> ClimateTree()
        {
            // Makes a two-level tree: each climate zone holds its sub-zones as leaf nodes with
            // null children.
            var treeDataSource = new List<CMBTreeNodeItem<ICMBTreeNodeItem>>();
            var climateDics = ClimateDic();
            foreach (var climateDic in climateDics)
            {
                List<CMBTreeNodeItem<ICMBTreeNodeItem>> itermItems = new List<CMBTreeNodeItem<ICMBTreeNodeItem>>();
                foreach (var climateRegion in climateDic.ClimaticRegionSubs)
                {
                    itermItems.Add(new CMBTreeNodeItem<ICMBTreeNodeItem>(climateRegion, null));
                }
                treeDataSource.Add(new CMBTreeNodeItem<ICMBTreeNodeItem>(climateDic, itermItems));
            }
            return treeDataSource;
        }

        /// <summary>
        /// 建筑功能类型字典
        /// </summary>
        /// <returns></returns>
        [CacheAspect]
        public static List<CMBTreeNodeItem<ICMBTreeNodeItem>> BuildFuncTypeDic()
        {
            List<CMBTreeNodeItem<ICMBTreeNodeItem>> dataSource = new List<CMBTreeNodeItem<ICMBTreeNodeItem>>();
            string buildFuncTypeDic = CmbDataSourceRequest.BuildFuncTypeDic();
            // On success the raw response text, not a parsed object, is handed to
            // DalCMBTreeView.ConvertToDataSource.
            if (!buildFuncTypeDic.IsSuccessRequest()) return dataSource;
            return DalCMBTreeView.ConvertToDataSource(buildFuncTypeDic);
        }


        /// <summary>
        /// 建筑分类-构造数据源
        /// </summary>
        /// <param name="infoPointCode"></param>
        /// <returns></returns>
        [CacheAspect]
        public static List<CMBTreeNodeItem<ICMBTreeNodeItem>> BuildingInfoDS(string infoPointCode)
        {
            // The property-definition table is chosen by the fixed code name "building".
            // FloorInfoDS follows the same steps with "floor".
            string propertyCodeName = "building";
            PropertyDefineTb propertyDefineTb =
                PEPCodeConvert.GetPropertyDefineTb(propertyCodeName);
            // Takes the first definition whose CodeName equals infoPointCode. When none matches,
            // the null-conditional passes null to ConvertToDataSource.
            PropertyDefineItem propertyDefineItem =
                propertyDefineTb.PropertyDefineItems.FirstOrDefault(t =>
                    t.CodeName == infoPointCode);
            return DalCMBTreeView.ConvertToDataSource(propertyDefineItem?.EnumSource);
        }

        /// <summary>
        /// 楼层分类-构造数据源
        /// </summary>
        /// <param name="infoPointCode"></param>
        /// <returns></returns>
        [CacheAspect]
        public static List<CMBTreeNodeItem<ICMBTreeNodeItem>> FloorInfoDS(string infoPointCode)
        {
            string propertyCodeName = "floor";
            PropertyDefineTb propertyDefineTb =
                PEPCodeConvert.GetPropertyDefineTb(propertyCodeName);
            PropertyDefineItem propertyDefineItem =
                propertyDefineTb.PropertyDefineItems.FirstOrDefault(t =>
                    t.CodeName == infoPointCode);
            return DalCMBTreeView.ConvertToDataSource(propertyDefineItem?.EnumSource);
        }

        /// <summary>
        /// 设备专业下拉列表
        /// </summary>
        /// <returns></returns>
        [CacheAspect]
        public static List<MEquipmentFamily> EquipmentFamilyDic()
        {
            // As with the other dictionaries, a failed request yields an empty list. Each family
            // object is handed over as its raw JSON text.
            var list = new List<MEquipmentFamily>();
            // Each element of the "Content" array must be an object.
            string response = CmbDataSourceRequest.EquipmentFamilyDic();
            if (!response.IsSuccessRequest()) return list;
            JObject json = JObject.Parse(response);
            foreach (JObject c in (JArray)json["Content"])
            {
                var info = new MEquipmentFamily(c.ToString());
                list.Add(info);
            }
            return list;
        }
    }
}
