/*
 * Gives entity classes reflection-based select, insert, update and delete against a table named
 * after the runtime type, with every "Entity" removed, so EntityData maps to [Data]. Each method
 * checks the requested names against the type's public properties and builds bracketed column
 * lists with GetFiledName. It then sends parameterized SQL through the static DBO, which
 * InitialDBOperator must set before any query runs. Add, delete and modify return GetEntityCode
 * plus 1, 2 or 3. The filtered queries also run a count with the same conditions.
 */
using System;
using System.Data;
using System.Collections;
using System.Reflection;
using SYRAVIO.GeneralBase.DBAccess;


namespace SYRAVIO.GeneralBase
{
	#region 实体对象操作基类对象
	/// <summary>
	/// 实体对象操作基类对象
	/// </summary>
	public class EntityBase
	{
		/// <summary>
		/// 初始化数据库对象
		/// </summary>
		/// <param name="DBOper">数据库操作对象</param>
		public static void InitialDBOperator(DBOperator DBOper)
		{
			// DBO is static, so one operator serves every entity subclass, and each call here
			// replaces it for all of them.
			DBO = DBOper;
		}
		/// <summary>
		/// 受保护的静态数据访问对象
		/// </summary>
        protected static DBOperator DBO = null;

		public EntityBase()
		{
		}

		#region 转换XML特殊字符 TransferrStr
		/// <summary>
		/// 转换XML特殊字符
		/// </summary>
		/// <param name="str">要转换的字符串</param>
		/// <returns>转换后的字符串</returns>
		public static string TransferrStr(string str)
		{
			if(string.IsNullOrEmpty(str))return str;
			// The ampersand is replaced first so that the ampersands inside the entities added by
			// the later replacements are not escaped again; e.g. a<b&c becomes a&lt;b&amp;c.
			str=str.Replace("&","&amp;");
			str=str.Replace("<","&lt;");
			str=str.Replace(">","&gt;");
			str=str.Replace("\"","&quot;");
			str=str.Replace("'","&apos;");
			return str;
		}
		#endregion

		#region 取得所有[实体对象] 字段GetAllEntity
		/// <summary>
		/// 取得所有[实体对象] 字段
		/// </summary>
		/// <param name="filedNames">需要选取的所有[实体对象]表字段，格式："name,age".当值为空时，默认返回该实体对象表中的所有字段.注：每个字段可使用AS来重命名</param>
		/// <param name="orderFiled">用于排序的[实体对象]字段.注：当值为空时，默认按照表中的顺序返回</param>
		/// <param name="orderType">带排序的[实体对象]字段的排序方式.注：desc为倒序，其它为顺序</param>
		/// <returns>返回一个包含了[实体对象]属性集合的表格</returns>
		public DataTable GetAllEntity(string filedNames,string orderFiled,string orderType)
		{
			string[] fileds=filedNames.Split(',');
			Type objType = this.GetType();
			string sql = "select ";
			bool hasFields=false;
			for(int i=0;i<fileds.Length;i++)
			{
				// Splitting an empty filedNames yields one empty piece, so the loop stops at once
				// and the query selects *.
				if(fileds[0]=="")break;
				// GetProperty matches public properties of the runtime type, so every requested
				// name must be one, or the method throws.
				PropertyInfo pro=objType.GetProperty(fileds[i].ToString());			
				if (pro==null)
				{
					throw new Exception("字段“"+ fileds[i].ToString() +"”不存在!");				
				}					
				sql += GetFiledName(fileds[i].ToString()) + ",";
				hasFields=true;							
			}
			if(hasFields)
			{
				sql=sql.Remove(sql.LastIndexOf(","),1);
				sql=sql+" from ["+ GetTableName(objType.Name) + "] ";
			}
			else
			{
				sql=sql+" * from ["+ GetTableName(objType.Name) + "] ";
			}
			if(orderFiled!="")
			{
				PropertyInfo pro=objType.GetProperty(orderFiled);	
				if(pro==null)
				{
					throw new Exception("排序字段“"+ orderFiled +"”不存在!");				
				}
				sql=sql+" order by "+GetFiledName(pro.Name);
				// Only the string 0 keeps the default ascending order; any other orderType appends
				// desc. Example: fields Name,Age ordered by Age with type 1 on EntityUser gives
				// select [Name],[Age] from [User]  order by [Age] desc.
				if(orderType!="0")
				{
					sql+=" desc";
				}
			}
			return DBO.ExecuteSqlToDataTable(sql);
		}
		#endregion

		#region 根据实体对象取得所有 实体对象 集合GetAllEntityByValues
		/// <summary>
		/// 根据实体对象取得所有 实体对象 集合
		/// </summary>
		/// <param name="values">用于查询的值的数组</param>
		/// <param name="valuesFiled">用于查询的实体对象字段名的数组</param>
		/// <param name="returnFiledNames">要返回的实体对象字段名的字符串.注：多个字段之间用，分隔，当为空时表示返回该实体对象所有字段</param>
		/// <param name="orderFiled">用于排序的实体对象字段名数组.注：当为空值时，默认按照表中的顺序返回</param>
		/// <param name="orderType">带排序的实体对象字段的排序方式数组.注：desc为倒序，其它为顺序</param>
		/// <param name="page">当前页码.注：小于1时为不分页同时page、pageList必须同时成对</param>
		/// <param name="pageList">每页显示的条数.注：同上</param>
		/// <param name="entityCount">返回实体对象的总记录条数</param>
		/// <returns>返回一个包含了实体对象属性集合的表格</returns>
		public DataTable GetAllEntityByValues(object[] values,string[] valuesFiled,string returnFiledNames,string[] orderFiled,string[] orderType,int page,int pageList,out int entityCount)
		{
			string[] fileds=returnFiledNames.Split(',');
			Type objType = this.GetType();
			string sql = "select ";
			bool hasFields=false;
			string tempFileds="";
			for(int i=0;i<fileds.Length;i++)
			{
				if(fileds[0]=="")break;
				PropertyInfo pro=objType.GetProperty(fileds[i].ToString());													
				if (pro==null)
				{
					throw new Exception("字段“"+ fileds[i].ToString() +"”不存在!");				
				}								
				tempFileds+=GetFiledName(fileds[i].ToString()) + ",";
				hasFields=true;				
			}
			if(hasFields)
			{
				tempFileds=tempFileds.Remove(tempFileds.LastIndexOf(","),1);										
			}
			else
			{
				tempFileds="*";
			}
			// The where 1=1 lets every condition below begin with and, whether or not any
			// condition precedes it.
			sql=sql+ tempFileds+" from ["+ GetTableName(objType.Name) + "] where 1=1 ";
			string[] paramName=new string[0];
			object[] paramValues=new object[0];
			if(values!=null)
			{
				paramName = new string[values.Length];
				paramValues = new object[values.Length];
				for(int i=0;i<values.Length;i++)
				{
					PropertyInfo pro=objType.GetProperty(valuesFiled[i]);
					if (pro==null)
						throw new Exception("要查询的条件字段“"+ valuesFiled[i] +"”不存在!");				
					// The value's runtime type must equal the property type exactly, so an int
					// property given a long value throws.
					if (pro.PropertyType!=values[i].GetType())
						throw new Exception("要查询的条件字段“"+ valuesFiled[i] + "”和要查询的条件值类型不匹配!");
					sql += " and "+ GetFiledName(pro.Name) + "=@"+pro.Name +" ";
					paramName[i]=pro.Name;
					paramValues[i]=values[i];
				}
			}						
			// The count query reuses everything after the select list, so its conditions and
			// parameters match the data query, and it is built before order by is added. Example:
			// with * and one Age condition it becomes select count(*) from [User] where 1=1 and
			// [Age]=@Age once double spaces are collapsed.
			string countSql = "select count(*)" + sql.Substring(("select " + tempFileds).Length);
			entityCount = Convert.ToInt32(DBO.ExecuteSqlScalar(countSql.Replace("  "," "),paramName,paramValues));
			if(orderFiled!=null && orderFiled.Length>0)
			{
				int orderFiledCount=0;
				for(int i=0;i<orderFiled.Length;i++)
				{
					// An empty entry ends the order list. orderType is read at the same index,
					// with 0 giving asc and anything else desc, and the trailing comma is removed
					// after the loop.
					if(orderFiled[i]=="")break;
					orderFiledCount+=1;
					PropertyInfo pro=objType.GetProperty(orderFiled[i]);
					if(pro==null)
					{
						throw new Exception("排序字段“"+ orderFiled[i] +"”不存在!");				
					}
					if(i==0)sql+=" order by ";
					sql=sql + " " + GetFiledName(pro.Name);
					if(orderType[i]!="0")
					{
						sql+=" desc,";
					}
					else
					{
						sql+=" asc,";
					}				
				}
				if(orderFiledCount>0)
				sql=sql.Remove(sql.LastIndexOf(","),1);
			}

			DataTable dataTab = new DataTable();
			if(page>0)
			{
				// Page numbers start at 1: page 3 with 20 per page skips 40 rows and returns up to
				// 20, while a page of 0 or less returns every row.
				dataTab = DBO.ExecuteSqlToDataTable(sql, paramName, paramValues, (page-1)*pageList,pageList);
			}
			else
			{
				dataTab = DBO.ExecuteSqlToDataTable(sql, paramName, paramValues);
			}
			return dataTab;		
		}
		#endregion

		#region 附加的条件判断
		/// <summary>
		/// 根据实体对象取得所有 实体对象 集合
		/// </summary>
		/// <param name="values">用于查询的值的数组</param>
		/// <param name="valuesFiled">用于查询的实体对象字段名的数组</param>
		/// <param name="valuestype">条件判断的类型，为"=",">","<",">=","<=","<>","like","in"等类型</param>
		/// <param name="returnFiledNames">要返回的实体对象字段名的字符串.注：多个字段之间用，分隔，当为空时表示返回该实体对象所有字段</param>
		/// <param name="orderFiled">用于排序的实体对象字段名数组.注：当为空值时，默认按照表中的顺序返回</param>
		/// <param name="orderType">带排序的实体对象字段的排序方式数组.注：desc为倒序，其它为顺序</param>
		/// <param name="page">当前页码.注：小于1时为不分页同时page、pageList必须同时成对</param>
		/// <param name="pageList">每页显示的条数.注：同上</param>
		/// <param name="entityCount">返回实体对象的总记录条数</param>
		/// <returns>返回一个包含了实体对象属性集合的表格</returns>
		public DataTable GetAllEntityByValues(object[] values,string[] valuesFiled,string[] valuestype,string returnFiledNames,string[] orderFiled,string[] orderType,int page,int pageList,out int entityCount)
		{
			string[] fileds=returnFiledNames.Split(',');
			Type objType = this.GetType();
			string sql = "select ";
			bool hasFields=false;
			string tempFileds="";
			for(int i=0;i<fileds.Length;i++)
			{
				if(string.IsNullOrEmpty(fileds[0]))break;
				PropertyInfo pro=objType.GetProperty(fileds[i].ToString());													
				if (pro==null)
				{
					throw new Exception("字段“"+ fileds[i].ToString() +"”不存在!");				
				}								
				tempFileds+=GetFiledName(fileds[i].ToString()) + ",";
				hasFields=true;				
			}
			if(hasFields)
			{
				tempFileds=tempFileds.Remove(tempFileds.LastIndexOf(","),1);										
			}
			else
			{
				tempFileds="*";
			}
			sql=sql+ tempFileds+" from ["+ GetTableName(objType.Name) + "] where 1=1 ";
			string[] paramName=null;
			object[] paramValues=null;
			entityCount=0;
			if(values!=null)
			{
                ArrayList allParam = new ArrayList();
                for (int i = 0; i < values.Length; i++)
                {
                    // A null value skips its condition, so callers can pass a fixed array with
                    // unused slots.
                    if (values[i]==null)continue;
                    PropertyInfo pro = objType.GetProperty(valuesFiled[i]);
                    // Nullable property types are unwrapped, so an int? property accepts an int
                    // value. An unknown property or a type mismatch returns null with entityCount
                    // left at 0, rather than throwing as the other overload does.
                    if (pro == null || (Nullable.GetUnderlyingType(pro.PropertyType) ?? pro.PropertyType) != values[i].GetType()) return null;                 
                    if (valuestype[i] == "in" || valuestype[i] == "not in")
                    {
                        // 列表中的每一项各为一个参数
                        string[] items = values[i].ToString().Split(',');
                        // The value's string is split on commas, and each piece becomes a
                        // parameter named after the property plus its index, converted back to the
                        // value's type; e.g. a string property Name with a,b gives [Name] in
                        // (@Name0,@Name1).
                        for (int j = 0; j < items.Length; j++)
                        {
                            allParam.Add(pro.Name + j);
                            allParam.Add(Convert.ChangeType(items[j], values[i].GetType()));
                            items[j] = "@" + pro.Name + j;
                        }
                        sql += " and " + GetFiledName(pro.Name) + " " + valuestype[i] + " (" + string.Join(",", items) + ") ";
                        continue;
                    }
                    else
                    {
                        sql += " and " + GetFiledName(pro.Name) + " " + valuestype[i] + " @" + pro.Name + " ";
                    }
                    // allParam holds names and values alternately, one pair per parameter. like
                    // and not like wrap the value in percent signs, so abc becomes %abc%.
                    allParam.Add(pro.Name);
                    if (valuestype[i] == "like" || valuestype[i] == "not like")
                        allParam.Add("%"+values[i].ToString()+"%");
                    else
                        allParam.Add(values[i]);
				}
                if (allParam.Count > 0)
                {
                    paramName = new string[allParam.Count / 2];
                    paramValues = new object[paramName.Length];
                    // The loop steps two entries at a time, the extra i++ moving from a name to
                    // its value; e.g. Name0,a,Name1,b,Age,30 gives names Name0,Name1,Age and
                    // values a,b,30. With no conditions, paramName stays null.
                    for (int i = 0; i < allParam.Count; i++)
                    {
                        paramName[i / 2] = allParam[i].ToString();
                        i++;
                        paramValues[i / 2] = allParam[i];                        
                    }
                }
			}						
			string countSql = "select count(*)" + sql.Substring(("select " + tempFileds).Length);
			// Replacing " = " with "=" compacts the text that the = operator produces, so [Age] =
			// @Age becomes [Age]=@Age; the data query gets the same replacement below.
			entityCount = Convert.ToInt32(DBO.ExecuteSqlScalar(countSql.Replace(" = ","=") ,paramName, paramValues));
			if(orderFiled!=null && orderFiled.Length>0)
			{
				int orderFiledCount=0;
				for(int i=0;i<orderFiled.Length;i++)
				{
                    // Unlike the other overload, an empty order entry is skipped rather than
                    // ending the list, and order by is written before the first non-empty entry.
                    if (string.IsNullOrEmpty(orderFiled[i])) continue;
					orderFiledCount+=1;
					PropertyInfo pro=objType.GetProperty(orderFiled[i]);
					if(pro==null)
					{
						throw new Exception("排序字段“"+ orderFiled[i] +"”不存在!");				
					}
					if(orderFiledCount==1)sql+=" order by ";
					sql=sql + " " + GetFiledName(pro.Name);
					if(orderType[i]!="0")
					{
						sql+=" desc,";
					}
					else
					{
						sql+=" asc,";
					}				
				}
				if(orderFiledCount>0)
				sql=sql.Remove(sql.LastIndexOf(","),1);
			}

			DataTable dataTab = new DataTable();
			if(page>0)
			{
				dataTab = DBO.ExecuteSqlToDataTable(sql.Replace(" = ", "="), paramName, paramValues, (page-1)*pageList,pageList);
			}
			else
			{
				dataTab = DBO.ExecuteSqlToDataTable(sql.Replace(" = ", "="), paramName, paramValues);
			}
			return dataTab;		
		}
		#endregion

		#region 添加 [实体对象] AddEntity
		/// <summary>
		/// 添加 实体对象 记录
		/// </summary>
		/// <param name="filedStrs">字段名字符串.注：多个字段名用,分割</param>
		/// <returns></returns>
		public int AddEntity(string filedStrs)
		{
			System.Diagnostics.Debug.Assert(!string.IsNullOrEmpty(filedStrs));
			string pros="";
			Type objType = this.GetType();
			ArrayList values=new ArrayList();
			string[] fileds=filedStrs.Split(',');
			for (int i=0;i<fileds.Length;i++)
			{
				string fieldName=fileds[i];
				// Each name must be a public property of the runtime type. A property whose value
				// is null is left out of both the column list and the parameters.
				object objValue= objType.GetProperty(fieldName).GetValue(this,null);
				if(null!=objValue)
				{
					pros+=","+fieldName;
					values.Add(objValue);
				}
			}
			System.Diagnostics.Debug.Assert(!string.IsNullOrEmpty(pros));
			pros=pros.Substring(1);
			// Example: fields Name,Age,Memo on EntityUser with Memo null give insert into
			// [User]([Name],[Age]) values(@Name,@Age), with the property names as parameter names.
			string sql = "insert into ["+ GetTableName(objType.Name) + "]("+GetFiledName(pros)+") values(@"+pros.Replace(",",",@")+")";
			DBO.ExecuteSql(sql,pros.Split(','),values.ToArray());
			// Returns the entity code plus 1, e.g. 1101 for EntityData and 1 for types without a
			// code.
			return (GetEntityCode(this)+1);
		}
		#endregion

		#region 删除 [实体对象] 记录DeleteEntity
		/// <summary>
		/// 根据主键删除 [实体对象] 记录
		/// </summary>
		/// <param name="objKey">主键的属性名</param>
		/// <returns></returns>
		public int DeleteEntity(string objKey)
		{
			Type objType = this.GetType();
			PropertyInfo key=objType.GetProperty(objKey);
			if(key==null)
			{
				throw new Exception("主键字段“"+ objKey +"”不存在!");
			}
			// The row is matched on the key property's current value, passed as a parameter named
			// after the key, and the result is the entity code plus 2.
			string sql="delete from ["+ GetTableName(objType.Name) + "] where "+ GetFiledName(objKey) +"=@"+ objKey;
			string[] p={objKey};
			object[] o={key.GetValue(this,null)};
			DBO.ExecuteSql(sql,p,o);	
			return GetEntityCode(this)+2;
		}
		#endregion

		#region 删除 [实体对象] 记录DeleteEntityInKeyValues
		/// <summary>
		/// 根据主键删除 [实体对象] 记录
		/// </summary>
		/// <param name="objKey">主键的字段名</param>
		/// <param name="keyValues"></param>
		/// <returns></returns>
		protected int DeleteEntity(string objKey,string keyValues)
		{
			Type objType = this.GetType();
			PropertyInfo key=objType.GetProperty(objKey);
			if(key==null)
			{
				throw new Exception("主键字段“"+ objKey +"”不存在!");
			}	
			// 每个主键值各为一个参数
			string[] p=keyValues.Split(',');
			object[] o=new object[p.Length];
			for(int i=0;i<p.Length;i++)
			{
				// Each piece is converted to the key property's type, which throws if it does not
				// parse, and the same slot then holds the parameter name; e.g. key Id with 3,5
				// gives Id0,Id1, values 3 and 5, and where [Id] in (@Id0,@Id1).
				o[i]=Convert.ChangeType(p[i],key.PropertyType);
				p[i]=objKey+i;
			}
			string sql="delete from ["+ GetTableName(objType.Name) + "] where "+ GetFiledName(objKey) +" in (@"+string.Join(",@",p)+")";
			DBO.ExecuteSql(sql,p,o);
			return GetEntityCode(this)+2;
		}
		#endregion

		#region 修改 [实体对象] 记录 ModifyEntity
		/// <summary>
		/// 修改 [实体对象] 记录
		/// </summary>
		/// <param name="objKey">[实体对象] 主键字段</param>
		/// <param name="filedStrs">字段名串，多个字段用","分隔</param>
		/// <returns>过程状态信息</returns>
		public int ModifyEntity(string objKey,string filedStrs)
		{			
			string[] fileds=filedStrs.Split(',');
			Type objType = this.GetType();
			string sql="update [" + GetTableName(objType.Name) + "] set ";
			string[] p=new string[fileds.Length+1];//参数组，其中包含主键
			object[] o=new object[fileds.Length+1];//参数值，其中包含主键
			for(int i=0;i<fileds.Length;i++)
			{
				sql +=	GetFiledName(fileds[i].ToString())+"=@"+ fileds[i].ToString() + ",";		
				p[i]=fileds[i].ToString();
				PropertyInfo pro=objType.GetProperty(fileds[i].ToString());
				if (pro==null)
				{
					throw new Exception("字段“"+ fileds[i].ToString() +"”不存在!");
				}
				o[i]=pro.GetValue(this,null);		
			}
			sql=sql.Remove(sql.LastIndexOf(","),1);
			PropertyInfo keyPro=objType.GetProperty(objKey);
			if(keyPro==null)
			{
				throw new Exception("主键字段“"+ objKey +"”不存在!");
			}
			// The key parameter is always named ID and sits in the last slot, matching its place
			// at the end of the statement; e.g. key UserId with fields Name,Age gives update
			// [User] set [Name]=@Name,[Age]=@Age where [UserId]=@ID. The result is the entity code
			// plus 3.
			sql+=" where "+ GetFiledName(objKey) +"=@ID";
			p[fileds.Length]="ID";
			o[fileds.Length]=keyPro.GetValue(this,null);
			DBO.ExecuteSql(sql,p,o);	
			return GetEntityCode(this)+3;
		}
		#endregion

		#region 用 [实体对象] 获取状态码 GetEntityCode
		/// <summary>
		/// 用 [实体对象] 获取状态码
		/// </summary>
		/// <param name="obj">[实体对象]</param>
		/// <returns></returns>
		public static int GetEntityCode(object obj)
		{
			string entityName=obj.GetType().Name;
			int r=0;
			// The code depends only on the runtime type's name: EntityData gives 1100,
			// EntityDirectory gives 1200, and EntityTags or any other name gives 0.
			switch(entityName)
			{
				case "EntityData":
					r=1100;
					break;
				case "EntityDirectory":
					r=1200;
					break;
				case "EntityTags":
					r=0;
					break;
				default:
					r=0;
					break;
			}
			return r;
		}
		#endregion
		
		#region 根据实体对象名得到表名GetTableName
		/// <summary>
		/// 根据实体对象名得到表名
		/// </summary>
		/// <param name="entityName">实体对象名</param>
		/// <returns>实体对象对应的表名</returns>
		static string GetTableName(string entityName)
		{
			// Replace removes every occurrence of Entity, not only a prefix.
			return entityName.Replace("Entity","");
		}
		#endregion

		#region 得到字段表达 GetFiledName
		/// <summary>
		/// 得到字段表达
		/// </summary>
		/// <param name="ProName">字段集合</param>
		/// <returns>处理后的字段表达式</returns>
		private static string GetFiledName(string ProName)
		{
			string[] strs=ProName.Split(',');
			ProName="";
			for(int i=0;i<strs.Length;i++)
			{
				ProName+="["+strs[i]+"],";
			}
			// Each comma-separated name is bracketed, then every TB substring anywhere in the
			// result is removed and the trailing comma is cut; e.g. TBName,Age becomes
			// [Name],[Age].
			ProName=ProName.Replace("TB","");
			return ProName.Remove(ProName.LastIndexOf(","),1);
		}
		#endregion	
	}
	#endregion
}
