/*
 * Models one fixed-function light whose settings sit in fields set through properties. Draw sends
 * every setting to the light's slot when it is enabled, or disables the slot otherwise.
 * CreateLightArray builds eight lights bound to consecutive light names starting at Light0, and
 * the obsolete Lights property lazily keeps one shared array of them. A changed setting reaches
 * the renderer only on the next Draw.
 */
using System;
using System.Drawing;

namespace MoNo.Graphics
{
	using MoNo.OpenGL;

	/// <summary>
	/// 光源
	/// </summary>
	[System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
	public class Light : IScene
	{
		#region private member variables: メンバ変数

		/// <summary>
		/// Filled on the first read of Lights and reused afterwards.
		/// </summary>
		private static Light[] m_lights;
		/// <summary>
		/// The light name used in every call Draw makes; only CreateLightArray sets it, so a Light
		/// built with new keeps 0.
		/// </summary>
		private UInt32 m_id;
		private bool m_enabled;
		private bool m_world;
		/// <summary>
		/// The homogeneous position (0,0,1,0); with w = 0, OpenGL treats the light as directional.
		/// </summary>
		private HmCod3d m_cod = new HmCod3d(0, 0, 1, 0);
		private Color m_ambient = Color.White;
		private Color m_diffuse = Color.White;
		private Color m_specular = Color.White;
		/// <summary>
		/// Constant, linear and quadratic factors, in the order Draw sends them; the default
		/// {1,0,0} gives no falloff with distance.
		/// </summary>
		private float[] m_attenuation = new float[] { 1, 0, 0 };
		private Direction3d _spotDirection;	// 光線のスポット方向
		private float _spotExponent;	// スポット指数 [0 - 128]
		private float _spotCutoff = 180;	// スポットのカットオフ [0 - 90], 180

		#endregion

		///<summary>static method: 光源8個から成る配列を作成する</summary>
		public static Light[] CreateLightArray()
		{
			// Light i gets the name Light0 + i, so indices 0 to 7 map to consecutive light names.
			return MoNo.CoreUT.MakeArray(8, i => new Light { m_id = (UInt32)(GLLightName.Light0 + i) });
		}

		// deprecated
		///<summary>static property: 共有の光源配列が与えられる</summary>
		[Obsolete]
		public static Light[] Lights
		{
			get
			{
				if (m_lights == null)
				{
					m_lights = Light.CreateLightArray();
				}
				return Light.m_lights;
			}
		}

		#region 描画

		public unsafe void Draw(ISceneContext context)
		{
			if (m_enabled)		// 光源の点灯
			{
				// Colors and the spot direction are copied into locals so their addresses can be
				// passed as float pointers, which is why the method is unsafe.
				var ambient  = m_ambient.ToColor4f();
				var diffuse  = m_diffuse.ToColor4f();
				var specular = m_specular.ToColor4f();
				var direction = (Vector3f)_spotDirection;
				// 光源の有効化
				GL.glEnable(m_id);
				GL.glLightfv(m_id, (UInt32)GLLightParameter.Ambient,  (float*)&ambient);
				GL.glLightfv(m_id, (UInt32)GLLightParameter.Diffuse,  (float*)&diffuse);
				GL.glLightfv(m_id, (UInt32)GLLightParameter.Specular, (float*)&specular);
				// The position is passed through its explicit conversion to a float array.
				GL.glLightfv(m_id, (UInt32)GLLightParameter.Position, (float[])m_cod);
				GL.glLightfv(m_id, (UInt32)GLLightParameter.SpotDirection, (float*)&direction);
				GL.glLightf(m_id, (UInt32)GLLightParameter.SpotExponent			, (float)_spotExponent);
				GL.glLightf(m_id, (UInt32)GLLightParameter.SpotCutoff			, (float)_spotCutoff);
				GL.glLightf(m_id, (UInt32)GLLightParameter.ConstantAttenuation	, m_attenuation[0]);
				GL.glLightf(m_id, (UInt32)GLLightParameter.LinearAttenuation		, m_attenuation[1]);
				GL.glLightf(m_id, (UInt32)GLLightParameter.QuadraticAttenuation	, m_attenuation[2]);
			}
			else
			{
				// 光源の不活性化
				GL.glDisable(m_id);
			}
		}

		#endregion

		#region Public property: このクラスで定義される値

		/// <summary>
		/// 光源のID
		/// </summary>
		public UInt32 ID
		{
			get { return m_id; }
		}

		/// <summary>
		/// 点灯ステータス
		/// </summary>
		public bool Enabled
		{
			get { return m_enabled; }
			set { m_enabled = value; }
		}

		/// <summary>
		/// 光源の座標系がワールド座標系かどうか
		/// </summary>
		public bool IsWorldCoordinate
		{
			get { return m_world; }
			set { m_world = value; }
		}

		/// <summary>
		/// 光源の位置
		/// </summary>
		public HmCod3d Position
		{
			get { return m_cod; }
			set { m_cod = value; }
		}

		/// <summary>
		/// 環境光
		/// </summary>
		public Color AmbientColor
		{
			get { return m_ambient; }
			set { m_ambient = value; }
		}

		/// <summary>
		/// 拡散光
		/// </summary>
		public Color DiffuseColor
		{
			get { return m_diffuse; }
			set { m_diffuse = value; }
		}

		/// <summary>
		/// 鏡面光
		/// </summary>
		public Color SpecularColor
		{
			get { return m_specular; }
			set { m_specular = value; }
		}

		/// <summary>
		/// スポット方向
		/// </summary>
		public Direction3d SpotDirection
		{
			get { return _spotDirection; }
			set { _spotDirection = value; }
		}

		/// <summary>
		/// スポット指数
		/// </summary>
		public float SpotExponent
		{
			get { return _spotExponent; }
			set { _spotExponent = value; }
		}

		/// <summary>
		/// スポットのカットオフ角度
		/// </summary>
		public float SpotCutoff
		{
			get { return _spotCutoff; }
			set { _spotCutoff = value; }
		}

		/// <summary>
		/// 減衰率
		/// </summary>
		public float[] Attenuation
		{
			// Returns the live array with no setter, so callers change attenuation by writing its
			// elements.
			get { return m_attenuation; }
		}

		#endregion
	}
}
